extern alias rp055;

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.RealTimeFrameProviding;
using Newtonsoft.Json.Linq;
using Xunit;
using rp = rp055::RequestProcessors;
using sc = rp055::ServerCore;

namespace Tests.RequestProcessors
{
    /// <summary>055's server services run in process, behind their licence checks.</summary>
    [Collection("Licensing")]
    public class ServerServicesTests
    {
        private class Commands : List<object>, IChannelCommandProcessor
        {
            public void ExecCommand(object command, bool waitForResult) => Add(command);
        }

        private class Rights : IAuthorizator
        {
            private readonly bool may;
            public Rights(bool may) { this.may = may; }
            public User TryGetAuthenticatedUser(AuthInfo authInfo) => may ? new User() : null;
            public bool AuthenticateSuperUser(AuthInfo authInfo) => false;
            public bool CanConfigure(AuthInfo authInfo) => may;
            public bool CanConfigure(User user) => may;
            public bool IsGrantedRtForUser(User user, Guid channelId) => may;
            public bool IsGrantedRtForUser(AuthInfo authInfo, Guid channelId) => may;
            public bool IsGrantedArchiveForUser(User user, Guid channelId) => may;
            public bool IsGrantedArchiveForUser(AuthInfo authInfo, Guid channelId) => may;
        }

        /// <summary>(4) time: anyone signed in reads the server's clock (UTC, offset, daylight saving); setting it needs configure rights.</summary>
        [Fact]
        public void TheServerClockIsReadAndOnlyAConfiguratorMaySetIt()
        {
            var before = DateTime.UtcNow.Ticks;
            var processor = new rp.SetOrGetTimeRequestProcessor(new sc.RequestContext(), new Rights(false));
            var sent = new List<object>();
            Assert.Null(((ITypedRequestProcessor)processor).Execute(new sc.SetOrGetTimeRequest { Action = sc.SetOrGetTimeRequest.SetOrGetTimeAction.GetMcTime }, sent.Add));
            var status = Assert.IsType<sc.SetOrGetTimeRequest.McTimeStatus>(Assert.Single(sent));
            Assert.InRange(status.UtcTicks, before, DateTime.UtcNow.Ticks);
            Assert.Equal(TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now), status.UtcOffset);

            var set = new sc.SetOrGetTimeRequest { Action = sc.SetOrGetTimeRequest.SetOrGetTimeAction.SetMcTime, SetTimeInUtcTicks = before };
            Assert.IsType<sc.ServerAccessDeniedException>(((ITypedRequestProcessor)new rp.SetOrGetTimeRequestProcessor(new sc.RequestContext(), new Rights(false))).Execute(set, sent.Add));
            Assert.Single(sent);
        }

        /// <summary>The watchdog: restarting its port needs configure rights; without them the port is neither opened nor stopped.</summary>
        [Fact]
        public void OnlyAConfiguratorMayRestartTheWatchdogPort()
        {
            var calls = new List<string>();
            var port = Answers.Of<rp.IWatchdogClient>(m => { calls.Add(m); return System.Threading.Tasks.Task.CompletedTask; });
            var session = Answers.Of<rp.IResourceSession>(m => { calls.Add(m); return port; });
            var restart = new sc.WatchdogRequest { RequestAction = sc.WatchdogRequestAction.RestartPort, PortName = "/dev/ttyUSB90" };
            Assert.IsType<sc.ServerAccessDeniedException>(((ITypedRequestProcessor)new rp.WatchdogRequestProcessor(session, new Rights(false))).Execute(restart, new List<object>().Add));
            Assert.Empty(calls);
            Assert.Null(((ITypedRequestProcessor)new rp.WatchdogRequestProcessor(session, new Rights(true))).Execute(restart, new List<object>().Add));
            Assert.Equal(new[] { "OpenResource", "StopAsync" }, calls);
        }
    

        /// <summary>(5) channel commands: a signed-in user's command goes to each channel it lists, stamped with the client; wrong credentials are refused.</summary>
        [Fact]
        public void AChannelCommandGoesToEachListedChannel()
        {
            var commands = new Commands();
            var channels = new Dictionary<Guid, RealTimeCameraChannel> { { Guid.NewGuid(), new RealTimeCameraChannel { CommandProcessor = commands } }, { Guid.NewGuid(), new RealTimeCameraChannel { CommandProcessor = commands } } };
            sc.ServerCoreAccessor.SetCore(Answers.OfCalls<sc.IServerCore>(call => channels[(Guid)call.Args[0]]));
            try
            {
                var command = new sc.ChannelCommand { ChannelIds = new List<Guid>(channels.Keys) };
                var request = new sc.ChannelCommandRequest { ChannelCommand = command, AuthInfo = new AuthInfo { UserName = "op", Password = "pw" } };
                ITypedRequestProcessor processor = new rp.ChannelCommandRequestProcessor(new sc.RequestContext2(new Rights(true), null));
                processor.Attach(new global::AppEnvironment.ClientData("127.0.0.1", 50000, Guid.NewGuid()), null, request.AuthInfo);
                Assert.Null(processor.Execute(request, _ => { }));
                Assert.Equal(new object[] { command, command }, commands);
                Assert.Equal(("127.0.0.1" + "50000").GetHashCode(), command.ClientId);

                processor = new rp.ChannelCommandRequestProcessor(new sc.RequestContext2(new Rights(false), null));
                processor.Attach(new global::AppEnvironment.ClientData("127.0.0.1", 50000, Guid.NewGuid()), null, request.AuthInfo);
                Assert.IsType<sc.IncorrectLoginOrPasswordException>(processor.Execute(request, _ => { }));
                Assert.Equal(2, commands.Count);
            }
            finally
            {
                sc.ServerCoreAccessor.SetCore(null);
            }
        }
    

        private static string Http(sc.RequestProcessorBase processor, string path, int expectedStatus = 200)
        {
            var body = new MemoryStream();
            var request = new sc.ServerRequestInfo("GET", new Uri("http://127.0.0.1:8080/" + path), new NameValueCollection(), new MemoryStream(),
                new IPEndPoint(IPAddress.Loopback, 8080), new IPEndPoint(IPAddress.Loopback, 50000));
            var response = new sc.ResponseWrapper(body);
            processor.Attach(request, response, new global::AppEnvironment.ClientData("127.0.0.1", 50000, Guid.NewGuid()), null, null);
            processor.Run();
            Assert.Equal(expectedStatus, response.StatusCode);
            var text = Encoding.UTF8.GetString(body.ToArray());
            return text.Substring(text.IndexOf("\r\n\r\n") + 4);
        }

        /// <summary>
        /// (5) Dortevik API device info (behind its licence flag and server setting): this server as the device, its id the
        /// serial number; without the licence flag or the setting the answer is the error in JSON.
        /// </summary>
        [Fact]
        public void TheDortevikDeviceInfoDescribesThisServerWhenLicensedAndEnabled()
        {
            var serverId = Guid.NewGuid();
            var config = new CommonConfig("");
            config.Servers.Add(new SecServer { Id = serverId });
            var single = Answers.OfCalls<ISingleServerConfigReader>(call => new SingleServerConfig { Config = config });
            var servers = Answers.OfCalls<IServersConfigReader>(call => new ServersConfig(config));
            Func<bool, bool, sc.RequestProcessorBase> deviceInfo = (enabled, licensed) => new rp.DeviceInfoRequestProcessor(single,
                Answers.OfCalls<rp.IServerSettingsCache>(call => new ServerSettings { IsDortevikIntegrationEnabled = enabled }),
                Answers.OfCalls<ILicenseParametersReader>(call => new LicParams { DortevikIntegration = licensed }), single, servers);

            var info = JObject.Parse(Http(deviceInfo(true, true), "getdeviceinfo"));
            Assert.Equal(serverId, (Guid)info["serial_number"]);
            Assert.Equal("Example Vendor Ltd", (string)info["vendor"]);
            Assert.Equal("supported", (string)info["ptz_status"]);
            foreach (var refused in new[] { deviceInfo(true, false), deviceInfo(false, true) })
                Assert.Equal("Dortevik integration is not enabled in server settings", (string)JObject.Parse(Http(refused, "getdeviceinfo", 400))["error_message"]);
        }
    

        private class PtzCamera : List<object>, IChannelCommandProcessor
        {
            public RealTimeCameraChannel Channel;
            public void ExecCommand(object command, bool waitForResult)
            {
                Add(command);
                if (command is rp055::Gardalor.ClientServer.GetAbsolutePositionPtzCommand)
                    Channel.DeliverEvent(CoreEvent.CreateChannelEvent(Channel.ChannelId, new rp055::Gardalor.ClientServer.CameraAbsolutePositionPtzEvent
                        { AbsoluteCameraPosition = new Gardalor.IpDevices.PTZ.AbsoluteCameraPosition(90, -10, 3) }, new SystemInitiator(SystemInitiatorTypes.Server)));
            }
        }

        /// <summary>
        /// (5) PTZ `execute` (behind the Dortevik licence flag and setting): an action becomes the camera's command, getposition
        /// answers the camera's position event as JSON; the speaker codec request answers the channel's device type codec (the
        /// kit's MJPEG camera: G.711 mu-law). The running server (-instance 186, no key) refuses both for the licence.
        /// </summary>
        [Fact]
        public void PtzExecuteCommandsTheCameraAndTheSpeakerCodecIsTheDeviceTypes()
        {
            const string users = "<Users><User><Name>op</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name></Group><PassHash>pw</PassHash></User></Users>";
            var op = new AuthInfo { UserName = "op", Password = "pw" };
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", users), 186))
            {
                Assert.Contains("License error", server.Http("/execute?cameraid=" + Guid.NewGuid() + "&action=focus&z=0"));
                Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(new sc.GetOutputSoundCodecRequest { ChannelId = Guid.NewGuid(), AuthInfo = op }))).Message);
            }

            var config = new CommonConfig("");
            config.Servers.Add(new SecServer { Id = Guid.NewGuid() });
            var single = Answers.OfCalls<ISingleServerConfigReader>(call => new SingleServerConfig { Config = config });
            var channel = new RealTimeCameraChannel(new SecChannel { Id = Guid.NewGuid(), Name = "Dome" });
            var camera = new PtzCamera { Channel = channel };
            channel.CommandProcessor = camera;
            channel.StartEventsProcessing();
            Func<string, int, string> execute = (query, status) => Http(new rp.PtzExecuteProcessor(Answers.OfCalls<IRtChannelsProvider>(call => channel),
                Answers.OfCalls<rp.IServerSettingsCache>(call => new ServerSettings { IsDortevikIntegrationEnabled = true }),
                Answers.OfCalls<ILicenseParametersReader>(call => new LicParams { DortevikIntegration = true }), single,
                Answers.OfCalls<IServersConfigReader>(call => new ServersConfig(config))), "execute?cameraid=" + channel.ChannelId + "&" + query, status);
            execute("action=degreesmove&x=2.7&y=-2.7&z=1", 200);
            var move = Assert.IsType<rp055::Gardalor.ClientServer.SetRelativePositionPtzCommand>(Assert.Single(camera));
            Assert.Equal(new[] { 2, -2, 1 }, new[] { move.Pan, move.Tilt, move.Zoom });
            var position = JObject.Parse(execute("action=getposition", 200));
            Assert.Equal(new[] { 90, -10, 3 }, new[] { (int)position["x"], (int)position["y"], (int)position["z"] });
            Assert.Contains("Unknown PTZ command", execute("action=spin&z=1", 400));
            Assert.Equal(2, camera.Count);

            Tests.PluginLoading.PluginFolder.Load(null, "056_Mp4Boxes");
            var speaker = new SecChannel { Id = Guid.NewGuid(), DevTypeId = Mp4Boxes.GenericDeviceTypes.MjpegCamera, Ip = "127.0.0.1:1" };
            var channels = Answers.Of<IChannelsConfigReader>(m => new global::ServerCore.ChannelFullConfig { ChDef = speaker });
            foreach (var onServer in new[] { true, false })
            {
                sc.ServerCoreAccessor.SetCore(Answers.Of<sc.IServerCore>(m => onServer));
                try
                {
                    var sent = new List<object>();
                    var error = ((ITypedRequestProcessor)new rp.GetOutputSoundCodecProcessor(channels)).Execute(new sc.GetOutputSoundCodecRequest { ChannelId = speaker.Id }, sent.Add);
                    if (onServer)
                        Assert.IsType<Gardalor.IpDevices.OutputSoundCodecs.G711UOutputSoundCodec>(Assert.Single(sent));
                    else
                        Assert.Contains("ChannelNotOnServer", error.Message);
                }
                finally
                {
                    sc.ServerCoreAccessor.SetCore(null);
                }
            }
        }

        /// <summary>
        /// (12) mobile push: the device check asks the push service (a loopback stand-in at the debug address) for each OS's
        /// inactive devices and unsubscribes their tokens; with no device subscribed the service is not asked.
        /// </summary>
        [Fact]
        public void InactiveMobileDevicesAreUnsubscribed()
        {
            var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var address = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            var service = new HttpListener();
            service.Prefixes.Add(address);
            service.Start();
            var asked = new List<string>();
            new System.Threading.Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var exchange = service.GetContext();
                        lock (asked)
                            asked.Add(exchange.Request.Url.PathAndQuery);
                        var body = Encoding.UTF8.GetBytes("<InactiveDevices><Token>" + exchange.Request.Url.Segments[2] + "-gone</Token></InactiveDevices>");
                        exchange.Response.OutputStream.Write(body, 0, body.Length);
                        exchange.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            var old = DebugParams.Instance.DebugMobilePushParams.WebServiceAddress;
            try
            {
                DebugParams.Instance.DebugMobilePushParams.WebServiceAddress = address;
                var devices = new List<rp055::Gardalor.MobilePushDeviceInfo>();
                var unsubscribed = new List<rp055::Gardalor.MobilePushDeviceInfo>();
                var push = Answers.OfCalls<rp.IMobilePushService>(call =>
                {
                    if (call.MethodName == "UnsubscribeDevice")
                        unsubscribed.Add((rp055::Gardalor.MobilePushDeviceInfo)call.Args[0]);
                    return call.MethodName == "Devices" ? devices : (object)true;
                });
                using (var cleaner = new rp.InactiveDeviceCleaner(push))
                    cleaner.Start();
                Assert.Empty(asked);

                devices.Add(new rp.MobilePushAndroidDeviceInfo { Token = "t1" });
                using (var cleaner = new rp.InactiveDeviceCleaner(push))
                    cleaner.Start();
                Assert.Equal(new[] { "/inactivedevices/android?ostype=release&brand=Brightview", "/inactivedevices/ios?ostype=release&brand=Brightview" }, asked);
                Assert.Collection(unsubscribed,
                    d => { Assert.IsType<rp.MobilePushAndroidDeviceInfo>(d); Assert.Equal("android-gone", d.Token); },
                    d => { Assert.IsType<rp.MobilePushAppleDeviceInfo>(d); Assert.Equal("ios-gone", d.Token); });
            }
            finally
            {
                DebugParams.Instance.DebugMobilePushParams.WebServiceAddress = old;
                service.Stop();
            }
        }

        /// <summary>
        /// The running server (-instance 65, no key): (4) its clock for a signed-in user, setting it refused to a guest, the time
        /// sync refused for the licence; (5) channel commands and the Dortevik device info refused for the licence; (10) the static files of its Web folder, a missing one 404.
        /// </summary>
        [Fact]
        public void TheRunningServerAnswersItsServices()
        {
            const string groups = "<UserGroups><UserGroup><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name><CanConfigure>true</CanConfigure></UserGroup>" +
                                  "<UserGroup><Id>11111111-0000-0000-0000-000000000002</Id><Name>Guests</Name></UserGroup></UserGroups>";
            const string users = "<Users><User><Name>op</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name><CanConfigure>true</CanConfigure></Group><PassHash>pw</PassHash></User>" +
                                 "<User><Name>guest</Name><Group><Id>11111111-0000-0000-0000-000000000002</Id><Name>Guests</Name></Group><PassHash>pw</PassHash></User></Users>";
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", users).Replace("<UserGroups />", groups), 65,
                       app => { Directory.CreateDirectory(Path.Combine(app, "Web")); File.WriteAllText(Path.Combine(app, "Web", "index.html"), "<html>gardalor web</html>"); }))
            {
                var op = new AuthInfo { UserName = "op", Password = "pw" };
                var before = DateTime.UtcNow.Ticks;
                var time = Assert.IsType<sc.SetOrGetTimeRequest.McTimeStatus>(Assert.Single(server.Ask(new sc.SetOrGetTimeRequest { AuthInfo = op })));
                Assert.InRange(time.UtcTicks, before, DateTime.UtcNow.Ticks);
                var set = new sc.SetOrGetTimeRequest { Action = sc.SetOrGetTimeRequest.SetOrGetTimeAction.SetMcTime, SetTimeInUtcTicks = before, AuthInfo = new AuthInfo { UserName = "guest", Password = "pw" } };
                Assert.IsType<sc.ServerAccessDeniedException>(Assert.Single(server.Ask(set)));
                Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(new sc.SyncTimeRequest { AuthInfo = op }))).Message);

                Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(new sc.ChannelCommandRequest { AuthInfo = op, ChannelCommand = new sc.ChannelCommand() }))).Message);
                var deviceInfo = server.Http("/getdeviceinfo");
                Assert.StartsWith("HTTP/1.1 403", deviceInfo);
                Assert.Contains("License error", deviceInfo);

                var page = server.Http("/web/index.html");
                Assert.StartsWith("HTTP/1.1 200", page);
                Assert.Contains("Content-Type: text/html", page);
                Assert.EndsWith("<html>gardalor web</html>", page);
                Assert.StartsWith("HTTP/1.1 404", server.Http("/web/missing.html"));
            }
        }
    }
}
