extern alias a010;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using a010::AppEnvironment;
using a010::Gardalor.IpDevices.Commands;
using a010::Gardalor.Serialization;
using AppServices;
using CommonTools.DataQueue;
using Gardalor;
using Gardalor.ConfigProviding;
using Gardalor.RealTimeFrameProviding;
using IpCamera;
using Newtonsoft.Json.Linq;
using ServiceHosting;
using Tests.CameraKit;
using Xunit;
using static Tests.AnalystConfiguration.ConfigStorageStartTests;

namespace Tests.AnalystConfiguration
{
    // The server's host is process-wide.
    [Collection("Licensing")]
    public class ChannelCommandTests
    {
        /// <summary>
        /// The named commands acting on a channel, on the server's own module tree (045 RootModule) with a
        /// channel of the stand-in camera, behind the request port's licence check (the running server refuses them
        /// without a key, RunningServerTests): they reach the server's channel object (040's real-time controller's
        /// 029 channel): its stream states, external events and alarms into its event queues; commands for its device
        /// go to the channel's command processor (040's): manual recording to its analyser's archive writing, PTZ to the camera
        /// (its queries answered into the channel's event queue). The user-scenario activation on the same channel.
        /// </summary>
        [Fact]
        public void NamedChannelCommandsActOnTheServersChannel()
        {
            Tests.PluginLoading.PluginFolder.Load(null, "056_Mp4Boxes");   // the kit's device types
            var dataDirectory = ServerPaths.DataDirectory;
            var root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Gardalor.sln")))
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            Thread run = null;
            using (var camera = new StandInCamera(CameraKitHost.H264(), CameraKitHost.Mjpeg(), "admin", "secret"))
            {
                try
                {
                    ServerPaths.DataDirectory = Path.Combine(Path.GetTempPath(), "gardalor-010-channels-" + Guid.NewGuid().ToString("N"));
                    var file = Path.Combine(ServerPaths.DataDirectory, "Config", "SingleServerConfig.xml");
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.Copy(Path.Combine(root, "045_AppClient", "bin", "Debug", "net48", "Config", "SingleServerConfig.xml"), file);
                    var channel = CameraKitHost.MjpegChannel(camera);
                    channel.ArchiveEnabled = false;
                    channel.IsPTZ = true;
                    var lights = new Gardalor.Scenario.UserScenario { Id = Guid.NewGuid(), Name = "Lights" };
                    channel.UserScenarios.Add(lights);
                    camera.Presets[3] = "Gate";
                    camera.Presets[7] = "Door";
                    var config = new SingleServerConfigReader(file).TryGetSingleServerConfig();
                    config.Config.ChannelsConfig.AddChannel(null, channel);
                    config.Config.BindChannelToServer(channel.Id, config.Config.Servers[0].Id);
                    new App.Client.ServerConfigReader().WriteConfig(config);
                    var group = "<Id>" + Guid.NewGuid() + "</Id><Name>Operators</Name><CanManageRec>true</CanManageRec><CanPTZ>true</CanPTZ><PtzPriority>High</PtzPriority>";
                    var guests = "<Id>" + Guid.NewGuid() + "</Id><Name>Guests</Name><CanPTZ>true</CanPTZ><PtzPriority>Low</PtzPriority>";
                    File.WriteAllText(file, File.ReadAllText(file).Replace("<Users />", "<Users><User><Name>op</Name><Group>" + group + "</Group><PassHash>pw</PassHash></User>"
                            + "<User><Name>guest</Name><Group>" + guests + "</Group><PassHash>pw</PassHash></User></Users>")
                        .Replace("<UserGroups />", "<UserGroups><UserGroup>" + group + "</UserGroup><UserGroup>" + guests + "</UserGroup></UserGroups>"));
                    AppPaths.DataPath = Path.Combine(ServerPaths.DataDirectory, "Data");

                    var host = ServiceHostFactory.Start<App.Client.RootModule>(new ServiceHosting.ServiceHost(new App.Client.CommandHandlerProxy(), new App.Client.ServerService("ChannelCommandTest")),
                        new StartupArguments(new[] { "exe" }, true));
                    run = new Thread(() => host.RunUntilStopped()) { IsBackground = true };
                    run.Start();
                    var channels = host.GetServiceProvider().GetService<IRtChannelsProvider>();
                    Assert.True(SpinWait.SpinUntil(() => channels.GetRealTimeCameraChannel(channel.Id) != null, 60000));
                    var live = channels.GetRealTimeCameraChannel(channel.Id);
                    var op = AuthInfo.CreateFromStrings("op", "pw");
                    Func<string, string> command = query => Http(host, "/command?format=json&channelid=" + channel.Id + "&type=" + query, op);

                    // commands for the archive and the device: manual recording archives the channel (its archive is off) while it
                    // runs; the channel's I/O is off (outputs refused); PTZ reaches the camera (010's ptz request)
                    Func<long> archived = () => HostHelpers.PerformanceRegistry.GetInstance().TryGetValues(channel.Id, out _, out var profile) ? profile.Archived : -1;
                    Assert.True(SpinWait.SpinUntil(() => archived() == 0, 30000));   // started, nothing archived
                    Assert.StartsWith("HTTP/1.1 200", command("recording&mode=start&interval=2"));
                    Assert.True(SpinWait.SpinUntil(() => archived() > 0, 30000), "archived " + archived());
                    Assert.StartsWith("HTTP/1.1 200", command("recording&mode=stop"));
                    Thread.Sleep(500);
                    var stopped = archived();
                    Thread.Sleep(1500);
                    Assert.Equal(stopped, archived());

                    // the channel's state: recording, and each stream it uses with its state
                    Assert.True(SpinWait.SpinUntil(() => live.State.GetStreamState(Gardalor.IpDevices.ChannelStreamTypes.MainVideo) == StreamState.Running, 30000), "main video");
                    var state = (JObject)Assert.Single(JArray.Parse(Body(command("getchannelsstates"))));
                    Assert.Equal(channel.Id, (Guid)state["Id"]);
                    Assert.Contains(state["StreamsStates"], s => (string)s["Type"] == Gardalor.IpDevices.ChannelStreamTypes.MainVideo.ToString() && (string)s["State"] == "Running");

                    // external events and alarms come out of the channel's event queue
                    var events = new DataQueue<CoreEvent>(10);
                    live.AttachEventQueue(Guid.NewGuid(), events);
                    Assert.StartsWith("HTTP/1.1 200", command("generateexternalevent&systemname=door&information=opened&eventcode=7"));
                    var external = Assert.IsType<ExternalEvent>(events.Dequeue(5000)?.RawEvent);
                    Assert.Equal(new object[] { "door", "opened", 7 }, new object[] { external.SystemName, external.Information, external.EventCode });
                    Assert.StartsWith("HTTP/1.1 200", command("externalalarmstart&reason=smoke"));
                    Assert.Equal("smoke", Assert.IsType<ExternalAlarmStartEvent>(events.Dequeue(5000)?.RawEvent).Comment);
                    Assert.StartsWith("HTTP/1.1 200", command("externalalarmend&timestamp=2030-01-02T03:04:05Z"));   // the alarm at the time given
                    Assert.Equal(new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc), Assert.IsType<ExternalAlarmEndEvent>(events.Dequeue(5000)?.RawEvent).EventTime);
                    Assert.StartsWith("HTTP/1.1 400", Http(host, "/command?type=externalalarmstart&channelid=" + Guid.NewGuid(), op));   // no such channel
                    // A user scenario of the channel is activated by its caller (address and user in the published event)
                    var published = new List<CoreEvent>();
                    Action<CoreEvent> listen = e => { lock (published) published.Add(e); };
                    ChannelEventPublisher.Published += listen;
                    try
                    {
                        Http(host, "/activateuserscenario?channelid=" + channel.Id + "&scenarioid=" + lights.Id, op);
                    }
                    finally
                    {
                        ChannelEventPublisher.Published -= listen;
                    }
                    var activated = Assert.Single(published, e => e.RawEvent is a010::Gardalor.RealTimeFrameProviding.SaveableEvents.UserActions.UserScenariosEvent);
                    Assert.Equal(new object[] { channel.Id, "Lights", "127.0.0.1" },
                        new object[] { activated.ChannelId, ((dynamic)activated.RawEvent).UserScenario.Name, (string)((dynamic)activated.EventInitiator).UserExternalSystemId });
                    Assert.StartsWith("HTTP/1.1 400", command("recording&mode=pause"));
                    Assert.StartsWith("HTTP/1.1 200", command("disablelimitarchiverecordrate&interval=5"));
                    Assert.StartsWith("HTTP/1.1 500", command("setdeviceoutput&outputindex=1&outputvalue=1"));
                    Assert.Contains("OK", Http(host, "/ptz?channelid=" + channel.Id + "&command=gotopreset&presetindex=1", op));
                    Assert.Contains("OK", Http(host, "/ptz?channelid=" + channel.Id + "&command=stop", op));   // nothing moves: no call
                    Assert.Equal(new[] { "query=presetlist", "gotopreset=7" }, camera.PtzCalls);
                    // queries are answered by the channel's command processor through the channel's event queue
                    Func<string, AuthInfo, string> ptz = (query, user) => Body(Http(host, "/ptz?format=json&channelid=" + channel.Id + "&command=" + query, user));
                    var guest = AuthInfo.CreateFromStrings("guest", "pw");
                    Assert.Equal(new[] { "Gate", "Door" }, JArray.Parse(ptz("getpresets", op)).Select(p => (string)p));
                    Assert.False((bool)JObject.Parse(ptz("getcapabilities", op))["PtzCapabilities"]["ZoomSupports"]);
                    Assert.Contains("does not support 'zoom'", ptz("zoom&zoomstep=2", op));   // the capabilities the camera gave
                    Assert.Equal("true", ptz("canoperate", guest));
                    // a continuous move holds the camera for its user (auto-stop after stoptimeout): a lower priority may not operate
                    Assert.Contains("OK", ptz("startmove&panspeed=2&tiltspeed=0&stoptimeout=4000", op));
                    Assert.Equal("false", ptz("canoperate", guest));
                    Assert.Equal("true", ptz("canoperate", op));
                    Assert.Contains("OK", ptz("stop", op));
                    Assert.Equal("true", ptz("canoperate", guest));
                    Assert.Equal("move=StopMove", camera.PtzCalls.Last());
                    Assert.Contains(camera.PtzCalls, c => c.StartsWith("move=") && c.Contains("pan=2&tilt=0"));
                    // a camera without a recording-mode control refuses the mode
                    Assert.StartsWith("HTTP/1.1 500", command("recordingondevice&recordingmode=motion"));
                }
                finally
                {
                    ServiceHostFactory.GetInstance()?.GetRequest().Terminate(0, "test done");
                    run?.Join(30000);
                    ServerPaths.DataDirectory = dataDirectory;
                }
            }
        }
    }
}
