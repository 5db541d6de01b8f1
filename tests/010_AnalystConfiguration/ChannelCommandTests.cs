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
        /// <summary>A device's command side on the channel: keeps the commands it is handed.</summary>
        private class Device : IChannelCommandProcessor
        {
            public readonly List<object> Commands = new List<object>();
            public void ExecCommand(object command, bool waitForResult) { lock (Commands) Commands.Add(command); }
        }

        /// <summary>
        /// Job 7, the named commands acting on a channel, on the server's own module tree (045 RootModule) with a
        /// channel of the stand-in camera, behind the request port's licence check (the running server refuses them
        /// without a key, RunningServerTests): they reach the server's channel object (040's real-time controller's
        /// 029 channel): its stream states, external events and alarms into its event queues; commands for its device
        /// go to the channel's command processor (the server's own carries none yet: refused), here a device's.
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
            using (var camera = new StandInCamera(CameraKitHost.H264(), null, "admin", "secret"))
            {
                try
                {
                    ServerPaths.DataDirectory = Path.Combine(Path.GetTempPath(), "gardalor-010-channels-" + Guid.NewGuid().ToString("N"));
                    var file = Path.Combine(ServerPaths.DataDirectory, "Config", "SingleServerConfig.xml");
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.Copy(Path.Combine(root, "045_AppClient", "bin", "Debug", "net48", "Config", "SingleServerConfig.xml"), file);
                    var channel = CameraKitHost.RtspChannel(camera);
                    var config = new SingleServerConfigReader(file).TryGetSingleServerConfig();
                    config.Config.ChannelsConfig.AddChannel(null, channel);
                    config.Config.BindChannelToServer(channel.Id, config.Config.Servers[0].Id);
                    new App.Client.ServerConfigReader().WriteConfig(config);
                    var group = "<Id>" + Guid.NewGuid() + "</Id><Name>Operators</Name><CanManageRec>true</CanManageRec>";
                    File.WriteAllText(file, File.ReadAllText(file).Replace("<Users />", "<Users><User><Name>op</Name><Group>" + group + "</Group><PassHash>pw</PassHash></User></Users>")
                        .Replace("<UserGroups />", "<UserGroups><UserGroup>" + group + "</UserGroup></UserGroups>"));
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

                    // the channel's state: recording, and each stream it uses with its state
                    Assert.True(SpinWait.SpinUntil(() => live.State.GetStreamState(Gardalor.IpDevices.ChannelStreamTypes.MainVideo) == StreamState.Running, 30000));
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
                    Assert.StartsWith("HTTP/1.1 400", Http(host, "/command?type=externalalarmstart&channelid=" + Guid.NewGuid(), op));   // no such channel

                    // commands for the device: the server's channel carries none yet; a device's command side gets them
                    Assert.StartsWith("HTTP/1.1 500", command("recording&mode=start&interval=2"));
                    var device = new Device();
                    live.CommandProcessor = device;
                    Assert.StartsWith("HTTP/1.1 200", command("recording&mode=start&interval=2"));
                    Assert.StartsWith("HTTP/1.1 200", command("recording&mode=stop"));
                    Assert.StartsWith("HTTP/1.1 400", command("recording&mode=pause"));
                    Assert.StartsWith("HTTP/1.1 200", command("disablelimitarchiverecordrate&interval=5"));
                    Assert.StartsWith("HTTP/1.1 200", command("setdeviceoutput&outputindex=1&outputvalue=1"));
                    Assert.Equal(4, device.Commands.Count);
                    var start = Assert.IsType<EnableRecordingCommand>(device.Commands[0]);
                    Assert.Equal(new object[] { channel.Id, 120000 }, new object[] { start.ChannelId, start.Interval });
                    Assert.Equal(channel.Id, Assert.IsType<DisableRecordingCommand>(device.Commands[1]).ChannelId);
                    Assert.Equal(5, Assert.IsType<LimitArchiveRecordRateCommand>(device.Commands[2]).Interval);
                    var output = Assert.IsType<SetDigitalOutputCommand>(device.Commands[3]);
                    Assert.Equal(new[] { 1, 1 }, new[] { output.OutputIndex, output.OutputValue });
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
