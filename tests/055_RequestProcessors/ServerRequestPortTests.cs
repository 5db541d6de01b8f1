extern alias rp055;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using gcs = rp055::Gardalor.ClientServer;
using rp = rp055::RequestProcessors;
using raw = rp055::Gardalor.ClientServer.RawProcessors;
using sc = rp055::ServerCore;

namespace Tests.RequestProcessors
{
    // Servers started one after another (their ports are the first free ones).
    [Collection("Licensing")]
    public class ServerRequestPortTests
    {
        private const string Groups = "<UserGroups><UserGroup><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name><CanConfigure>true</CanConfigure></UserGroup>" +
                                      "<UserGroup><Id>11111111-0000-0000-0000-000000000002</Id><Name>Guests</Name></UserGroup></UserGroups>";
        private const string Users = "<Users><User><Name>op</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name><CanConfigure>true</CanConfigure></Group><PassHash>pw</PassHash></User>" +
                                     "<User><Name>guest</Name><Group><Id>11111111-0000-0000-0000-000000000002</Id><Name>Guests</Name></Group><PassHash>pw</PassHash></User></Users>";

        /// <summary>
        /// The running server (-instance 57) answers from 055's processors: over its TCP request port the
        /// configure-rights check signs in the config's users, a request that needs a licence is refused without
        /// a key, the server info (no licence needed) describes the server of the config; over HTTP on the same
        /// port the policy file is served, the archive fragments go to the server's gateway (a listener on the
        /// gateway port of the server settings stands in for the separate gateway program) and its answer comes
        /// back; a /data session needs a licence.
        /// </summary>
        [Fact]
        public void TheRunningServerAnswersFrom055sProcessors()
        {
            using (var gateway = new GatewayStandIn())
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", Users).Replace("<UserGroups />", Groups),
                       57, app => WriteSettings(app, gateway.Port)))
            {
                Assert.Empty(server.Ask(new gcs.CheckCanConfigureCommand { AuthInfo = new Gardalor.AuthInfo { UserName = "op", Password = "pw" } }));
                var denied = Assert.Single(server.Ask(new gcs.CheckCanConfigureCommand { AuthInfo = new Gardalor.AuthInfo { UserName = "guest", Password = "pw" } }));
                Assert.IsType<sc.ServerAccessDeniedException>(denied);
                Assert.Equal("Incorrect login or password",
                    ((Exception)Assert.Single(server.Ask(new gcs.CheckCanConfigureCommand { AuthInfo = new Gardalor.AuthInfo { UserName = "op", Password = "x" } }))).Message);
                Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(new gcs.ServerConfigurationInfoRequest()))).Message);
                Assert.Contains("<allow-access-from domain=\"*\" />", server.Http("/crossdomain.xml"));   // HTTP, same port

                // (4) server info: the server as the shipped config names it, this machine's processors, no licence id.
                var info = Assert.IsType<sc.ServerInfoEx>(Assert.Single(server.Ask(new sc.ServerInfoRequest())));
                Assert.Equal("Server", info.ServerName);
                Assert.Equal(Environment.ProcessorCount, info.CoreNumber);
                Assert.Null(info.LicenseId);
                Assert.True(info.TotalRamBytes > 0);

                // (2) archive fragments: forwarded to the gateway with the client's parameters and a pass count.
                var channel = Guid.NewGuid();
                var fragments = server.Http("/archivefragments?login=op&password=pw&channelid=" + channel + "&fromtime=01.12.2026%2010:00:00&totime=01.12.2026%2011:00:00");
                Assert.StartsWith("HTTP/1.1 200", fragments);
                Assert.Contains("GET /archivefragments?", fragments);
                Assert.Contains("channelid=" + channel, fragments);
                Assert.Contains("rawrequestlifetime=1", fragments);
                Assert.StartsWith("HTTP/1.1 403", server.Http("/archivefragments?login=op&password=x&channelid=" + channel));

                // (1) live video (video, flv), (3) channel status, (6) events: forwarded to the gateway the same way.
                foreach (var route in new[] { "/video", "/flv", "/channelstatus", "/events" })
                {
                    Assert.Contains(route == "/video" ? GatewayStandIn.FrameText : "GET " + route + "?", server.Http(route + "?login=op&password=pw&channelid=" + channel));
                    Assert.Contains(gateway.Requests, r => r.StartsWith("GET " + route + "?") && r.Contains("channelid=" + channel));
                }

                // (4) server settings (no licence; configure rights): the settings the server was started with.
                var settings = Assert.IsType<Gardalor.Config.ServerSettings>(Assert.Single(server.Ask(new sc.ServerSettingsRequest { AuthInfo = new Gardalor.AuthInfo { UserName = "op", Password = "pw" } })));
                Assert.Equal(gateway.Port, settings.GatewaySettings.Port);
                Assert.IsType<sc.ServerAccessDeniedException>(Assert.Single(server.Ask(new sc.ServerSettingsRequest { AuthInfo = new Gardalor.AuthInfo { UserName = "guest", Password = "pw" } })));

                // (6) the unified log and special events need a licence: refused after the sign-in.
                var op = new Gardalor.AuthInfo { UserName = "op", Password = "pw" };
                Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(new sc.UnifiedLogEventsRequest { AuthInfo = op }))).Message);
                Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(new sc.SpecialEventsRequest { AuthInfo = op }))).Message);

                // (4) status (no sign-in, no licence): the server's name in its config, its state, time and version.
                var status = server.Http("/status");
                Assert.Contains("Server: Server", status);
                Assert.Contains("System status: LicenseError", status);
                // (3) the camera lists need a licence: refused here (/config is tested behind the check).
                foreach (var route in new[] { "/config", "/getcameraswithanalystmodules", "/hddstatus" })
                    Assert.Contains("License error", server.Http(route + "?login=op&password=pw"));

                // (1) /data needs a licence: refused here (its streaming is tested behind the check, RequestProcessorsTests).
                Assert.Contains("License error", server.Http("/data?login=op&password=pw&session=" + Guid.NewGuid()));
            }
        }

        /// <summary>
        /// (3) the Dortevik camera list (getcameras, behind its licence flag and server setting): asked by a server of the
        /// config (IsProxyDortevikRequest), this server lists its enabled channels, "working" while frames arrive, else
        /// "signal_lost"; the running server (-instance 183, no key) refuses it "License error".
        /// </summary>
        [Fact]
        public void TheDortevikCameraListGivesTheStatusOfThisServersChannels()
        {
            var serverId = Guid.NewGuid();
            var channels = new[] { new Gardalor.Config.SecChannel { Id = Guid.NewGuid() }, new Gardalor.Config.SecChannel { Id = Guid.NewGuid() }, new Gardalor.Config.SecChannel { Id = Guid.NewGuid(), IsDisabled = true } };
            var config = new Gardalor.Config.CommonConfig("");
            config.Servers.Add(new Gardalor.Config.SecServer { Id = serverId });
            foreach (var channel in channels)
                config.ChannelsBindings[channel.Id] = new Gardalor.Config.ChannelBindings { ServerId = serverId };
            var live = new Gardalor.RealTimeFrameProviding.RealTimeCameraChannel();
            live.GetStreamsStatistics().GetOrAddStreamStatistics(Gardalor.IpDevices.ChannelStreamTypes.MainVideo).AddFrame(DateTime.UtcNow, 4000);
            var servers = Answers.Of<Gardalor.ConfigProviding.IServersConfigReader>(m => new Gardalor.Config.ServersConfig(config));
            typeof(rp.DortevikRequestProcessorBase).GetField("ServersConfiguration", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, new Gardalor.Config.ServersConfig(config));
            var processor = new rp.CamerasRequestProcessor(Answers.Of<rp.IServerSettingsCache>(m => new Gardalor.Config.ServerSettings { IsDortevikIntegrationEnabled = true }),
                Answers.Of<Gardalor.Config.ILicenseParametersReader>(m => new Gardalor.Config.LicParams { DortevikIntegration = true }),
                Answers.Of<Gardalor.ConfigProviding.ISingleServerConfigReader>(m => m == "TryGetServerId" ? (object)serverId : new Gardalor.ConfigProviding.SingleServerConfig { Config = config }), servers,
                Answers.OfCalls<Gardalor.RealTimeFrameProviding.IRtChannelsProvider>(call => (Guid)call.Args[0] == channels[0].Id ? live : null),
                Answers.Of<Gardalor.Config.IChannelsConfigReader>(m => new List<Gardalor.Config.SecChannel>(channels)));
            var body = new MemoryStream();
            var response = new sc.ResponseWrapper(body);
            processor.Attach(new sc.ServerRequestInfo("GET", new Uri("http://127.0.0.1:8080/getcameras"), new System.Collections.Specialized.NameValueCollection { { "IsProxyDortevikRequest", "true" } },
                new MemoryStream(), new IPEndPoint(IPAddress.Loopback, 8080), new IPEndPoint(IPAddress.Loopback, 50000)), response, new global::AppEnvironment.ClientData("127.0.0.1", 50000, Guid.NewGuid()), null, null);
            processor.Run();
            var text = Encoding.UTF8.GetString(body.ToArray());
            var cameras = (Newtonsoft.Json.Linq.JArray)Newtonsoft.Json.Linq.JObject.Parse(text.Substring(text.IndexOf('{')))["cameras"];
            Assert.Equal(new[] { channels[0].Id + ":0:working", channels[1].Id + ":1:signal_lost" }, cameras.Select(c => c["id"] + ":" + c["channel"] + ":" + c["status"]));

            using (var server = new Tests.NetworkServer.RunningServer(null, 183))
                Assert.Contains("License error", server.Http("/getcameras"));
        }

        /// <summary>
        /// (3) `cameras`: the camera models of the device types the server's drivers publish, as XML by maker and model;
        /// the running server (-instance 209, no key) refuses it "License error" (it was an unknown request).
        /// </summary>
        [Fact]
        public void TheCamerasRequestListsTheCameraModelsOfTheServersDrivers()
        {
            var type = Guid.NewGuid();
            sc.AnalyticsQueryCatalog.GetInstance().Models[type] = new Dictionary<Guid, rp055::Gardalor.Config.CameraModelDescriptor>
                { [type] = new rp055::Gardalor.Config.CameraModelDescriptor { Id = type, Name = "Kit MJPEG", Manufacturer = "Kit" } };
            var text = Run(new rp.CamerasRequestProcessor2(), "/cameras", null);
            sc.AnalyticsQueryCatalog.GetInstance().Models.TryRemove(type, out _);
            Assert.Contains("<Camera Id=\"" + type + "\" Manufacturer=\"Kit\" Model=\"Kit MJPEG\" DeviceTypeId=\"" + type + "\" />", text);
            Assert.Contains("<Cameras xmlns", text);
            using (var server = new Tests.NetworkServer.RunningServer(null, 209))
                Assert.Contains("License error", server.Http("/cameras"));
        }

        /// <summary>
        /// (3) the REST channel resources: 045's /api hands a path 055's routers take (the modules' db client products) to
        /// ClientApiRequestProcessor: the channel list, a channel's description, a live channel's status, the config description for a user who may
        /// configure, 403 for one who may not, 404 for an unknown channel. The running server (-instance 210, no key)
        /// signs the user in and refuses /api "License error".
        /// </summary>
        [Fact]
        public void TheRestChannelResourcesAnswerFrom055sRouters()
        {
            var serverId = Guid.NewGuid();
            var channel = new Gardalor.Config.SecChannel { Id = Guid.NewGuid(), Name = "Gate" };
            foreach (Gardalor.StreamTypes type in Enum.GetValues(typeof(Gardalor.StreamTypes)))   // as 010's REST makes a channel
                channel.StreamsSettings[type] = new Gardalor.Config.CameraStreamSettings(type) { IsEnabled = type == Gardalor.StreamTypes.Main };
            var config = new Gardalor.Config.CommonConfig("");
            config.Servers.Add(new Gardalor.Config.SecServer { Id = serverId });
            config.ChannelsConfig.AddChannel(null, channel);
            config.ChannelsBindings[channel.Id] = new Gardalor.Config.ChannelBindings { ServerId = serverId };
            var live = new Gardalor.RealTimeFrameProviding.RealTimeCameraChannel();
            var reader = Answers.Of<Gardalor.ConfigProviding.ISingleServerConfigReader>(m => new Gardalor.ConfigProviding.SingleServerConfig { Config = config });
            var routers = new sc.RestRouterRegistry(new rp055::Logging.IRestMessageUriRouter[] {
                new rp.ChannelRouteResolver(new sc.ApiClientFactory(), Answers.Of<Gardalor.RealTimeFrameProviding.IRtChannelsProvider>(m => live), reader),
                new rp.ConfigRouteResolver(reader, Answers.Of<Gardalor.Config.ILicenseParametersReader>(m => new Gardalor.Config.LicParams { SystemEdition = Gardalor.Config.SystemEditions.Professional })) });
            var op = new Gardalor.Config.User { Name = "op", Group = new Gardalor.Config.UserGroup { CanConfigure = true } };
            Func<string, Gardalor.Config.User, string> ask = (path, user) => Run(new rp.ClientApiRequestProcessor(routers, reader, null), path, user);
            sc.ServerCoreAccessor.SetCore(Answers.Of<sc.IServerCore>(m => null));
            try
            {
                Assert.Contains("\"Name\":\"Gate\"", ask("/api/channels", op));
                Assert.Contains("\"ConnectionSettings\":{", ask("/api/channels/" + channel.Id, op));
                Assert.Contains("\"Status\":\"NotWatched\"", ask("/api/channels/" + channel.Id + "/status", op));
                Assert.Contains("\"CurrentServerId\":\"" + serverId + "\"", ask("/api/config/description", op));
                Assert.StartsWith("HTTP/1.1 403", ask("/api/channels", new Gardalor.Config.User { Name = "guest", Group = new Gardalor.Config.UserGroup() }));
                Assert.StartsWith("HTTP/1.1 404", ask("/api/channels/" + Guid.NewGuid() + "/status", op));
            }
            finally
            {
                sc.ServerCoreAccessor.SetCore(null);
            }
            using (var server = new Tests.NetworkServer.RunningServer(c => c.Replace("<Users />", Users).Replace("<UserGroups />", Groups), 210))
            {
                Assert.StartsWith("HTTP/1.1 403 Forbidden", server.Http("/api/channels?login=op&password=x"));
                Assert.Contains("License error", server.Http("/api/channels?login=op&password=pw"));
            }
        }

        private static string Run(sc.RequestProcessorBase processor, string path, Gardalor.Config.User user)
        {
            var body = new MemoryStream();
            processor.Attach(new sc.ServerRequestInfo("GET", new Uri("http://127.0.0.1:8080" + path), null, new MemoryStream(), new IPEndPoint(IPAddress.Loopback, 8080),
                new IPEndPoint(IPAddress.Loopback, 50000)), new sc.ResponseWrapper(body), new global::AppEnvironment.ClientData("127.0.0.1", 50000, Guid.NewGuid()), user, user?.GetAuthInfo());
            processor.Run();
            return Encoding.UTF8.GetString(body.ToArray());
        }

        private static void WriteSettings(string app, int gatewayPort)
        {
            var settings = Gardalor.Config.ServerSettings.GetDefaultServerSettings(Environment.ProcessorCount);
            settings.IsPortOpeningEnable = false;
            settings.GatewaySettings.Port = gatewayPort;
            using (var stream = File.Create(Path.Combine(app, "Config", "ServerSettings.xml")))
                new System.Xml.Serialization.XmlSerializer(typeof(Gardalor.Config.ServerSettings)).Serialize(stream, settings);
        }

    }

    /// <summary>
    /// Stands in for the server's gateway (036, a separate program): records each request line; answers /video
    /// with a multipart frame stream (one frame part, then the connection stays open a while), anything else
    /// with the request line it got.
    /// </summary>
    internal sealed class GatewayStandIn : IDisposable
    {
        public const string FrameText = "frame-bytes-of-the-gateway";
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly List<string> Requests = new List<string>();

        public GatewayStandIn()
        {
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var client = listener.AcceptTcpClient();
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var reader = new StreamReader(client.GetStream(), Encoding.ASCII);
                    var line = reader.ReadLine();
                    lock (Requests)
                        Requests.Add(line);
                    while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                    var stream = client.GetStream();
                    if (line.StartsWith("GET /video"))
                    {
                        var frame = Encoding.ASCII.GetBytes(FrameText);
                        var part = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: multipart/x-mixed-replace; boundary=myboundary\r\n\r\n" +
                            "--myboundary\r\nContent-Type: image/jpeg\r\nBinaryTimestamp: " + DateTime.UtcNow.ToBinary() + "\r\nContent-Length: " + frame.Length + "\r\n\r\n");
                        stream.Write(part, 0, part.Length);
                        stream.Write(frame, 0, frame.Length);
                        Thread.Sleep(5000);
                        return;
                    }
                    var body = Encoding.ASCII.GetBytes(line);
                    var head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
                catch (IOException) { }
            }
        }

        public void Dispose() => listener.Stop();
    }
}
