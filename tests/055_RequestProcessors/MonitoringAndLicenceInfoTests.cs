extern alias rp055;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using rp055::Gardalor.ClientServer.RemoteClientControl;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.PluginsLicensing;
using Gardalor.ClientServer;
using MonitoringReceiverStandIn;
using Xunit;
using rp = rp055::RequestProcessors;
using sc = rp055::ServerCore;
using ws = rp055::Gardalor.ClientServer.WebSockets;

namespace Tests.RequestProcessors
{
    /// <summary>055's monitoring proxy, plate recognition licence info, websocketsupport, the WebSocket plug-in command and the client connection limits.</summary>
    [Collection("Licensing")]
    public class MonitoringAndLicenceInfoTests
    {
        private const string Users = "<Users><User><Name>op</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name></Group><PassHash>pw</PassHash></User></Users>";

        /// <summary>
        /// The monitoring proxy (SaveMonitoringInfo, SaveMonitoringServers: licensed) on the running server (-instance 206, no key):
        /// refused "License error". Behind that check, in process: with the config's proxy on, the monitoring agent's gzip report
        /// and the servers' report reach the monitoring server (a stand-in receiver) at its api/, as sent.
        /// </summary>
        [Fact]
        public void TheMonitoringReportsReachTheMonitoringServerThroughTheServerAsProxy()
        {
            using (var server = new Tests.NetworkServer.RunningServer(null, 206))
            using (var http = new HttpClient())
                foreach (var name in new[] { "SaveMonitoringInfo", "SaveMonitoringServers" })
                    Assert.Equal("License error", http.PostAsync("http://127.0.0.1:" + server.RequestPort + "/" + name, new StringContent("{}")).Result.Content.ReadAsStringAsync().Result);

            using (var receiver = new MonitoringReceiver(FreePort()))
            {
                receiver.Start();
                var config = new CommonConfig("");
                config.MonitoringInfo.MonitoringUrl = "http://127.0.0.1:" + receiver.Port;
                config.MonitoringInfo.ProxySettings.IsProxyServerEnabled = true;
                var reader = new Reader { Config = config };
                var report = new System.IO.MemoryStream();
                using (var zip = new System.IO.Compression.GZipStream(report, System.IO.Compression.CompressionMode.Compress, true))
                    zip.Write(Encoding.UTF8.GetBytes("{\"Login\":\"agent\"}"), 0, 17);
                Assert.Equal(200, Post(new rp.SaveMonitoringInfoRequestProcessor(reader), "SaveMonitoringInfo", report.ToArray(), "gzip"));
                Assert.Equal(200, Post(new rp.SaveMonitoringServersProcessor(reader), "SaveMonitoringServers", Encoding.UTF8.GetBytes("{\"Login\":\"cloud\"}"), null));
                Assert.Equal(new[] { "api/SaveMonitoringInfo {\"Login\":\"agent\"}", "api/SaveMonitoringServers {\"Login\":\"cloud\"}" },
                    receiver.GetReceived().Select(r => r.Key + " " + r.Value));
            }
        }

        private static int Post(sc.RequestProcessorBase processor, string path, byte[] body, string encoding)
        {
            var headers = new System.Collections.Specialized.NameValueCollection { { "Content-Type", "application/json" } };
            if (encoding != null)
                headers.Add("Content-Encoding", encoding);
            var request = new sc.ServerRequestInfo("POST", new Uri("http://127.0.0.1:8080/" + path), headers, new System.IO.MemoryStream(body),
                new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 8080), new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 50000));
            var response = new sc.ResponseWrapper(new System.IO.MemoryStream());
            processor.Attach(request, response, new global::AppEnvironment.ClientData("127.0.0.1", 50000, Guid.NewGuid()), null, null);
            processor.Run();
            return response.StatusCode;
        }

        /// <summary>
        /// The running server (-instance 207): websocketsupport (no sign-in) answers that its web API serves the WebSocket
        /// protocol; the plate recognition licence info is refused "License error" without a key. Behind that check, in process:
        /// no licence controller is registered, so the module reads as not installed, no key, and the licence of the config's server
        /// (its plate recognition channels) as the module's.
        /// </summary>
        [Fact]
        public void WebSocketSupportIsAnsweredAndThePlateRecognitionLicenceInfoStaysBehindTheLicence()
        {
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", Users), 207))
            {
                var support = server.Http("/websocketsupport?responsetype=json");
                Assert.Contains("\"IsWebSocketSupported\": true", support);
                Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(new rp055::Gardalor.ClientServer.PlateRecognitionLicenseInfoRequest { AuthInfo = new AuthInfo { UserName = "op", Password = "pw" } }))).Message);
            }

            var common = new CommonConfig("");
            common.Servers.Add(new SecServer { Id = Guid.NewGuid(), LicParams = new LicParams { MaxPlateRecognChannels = 2 } });
            object answer = null;
            Assert.Null(((ITypedRequestProcessor)new rp.PlateRecognitionLicenseInfoProcessor(new sc.LicenseControllerRegistry(),
                Answers.OfCalls<ISingleServerConfigReader>(call => new SingleServerConfig { Config = common })))
                .Execute(new rp055::Gardalor.ClientServer.PlateRecognitionLicenseInfoRequest(), result => answer = result));
            var info = Assert.IsType<rp055::Gardalor.ClientServer.PlateRecognitionLicenseInfo>(answer);
            Assert.False(info.IsModuleInstalled);
            Assert.False(info.IsKeyInstalled);
            Assert.True(info.HasModuleLicense);
            Assert.Equal(PlateRecognitionLicenseType.TrialNoHardware, info.PlateRecognitionPluginLicenseInfo.LicenseType);
        }

        /// <summary>
        /// The WebSocket ExecutePluginCommand on the running server (-instance 208) goes to the server's plug-in commands (045's
        /// PluginCommandExecutor, as the typed request): a channel with no analyst nor function of that plug-in id is answered
        /// with its error.
        /// </summary>
        [Fact]
        public void AWebSocketPluginCommandReachesTheServersPluginCommands()
        {
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", Users), 208))
            using (var client = new ClientWebSocket())
            {
                client.ConnectAsync(new Uri("ws://127.0.0.1:" + server.WebApiPort + "/webapi/ws"), CancellationToken.None).Wait();
                Send(client, "{\"requestId\":\"" + Guid.NewGuid() + "\",\"commandType\":0,\"parameters\":{\"credentials\":{\"UserName\":\"op\",\"Password\":\"pw\"}}}");
                Assert.Equal(ws.MessageCode.Success, Receive(client).GetMessageCode());
                Guid plugin = Guid.NewGuid(), channel = Guid.NewGuid(), request = Guid.NewGuid();
                var bytes = Convert.ToBase64String(rp055::StreamBuffers.BinarySerializer.Serialize("show"));
                Send(client, "{\"requestId\":\"" + request + "\",\"commandType\":8,\"pluginCommand\":{\"ObjectBytes\":\"" + bytes + "\",\"PluginId\":\"" + plugin
                    + "\",\"ChannelIds\":[\"" + channel + "\"]}}");
                var answer = Receive(client);
                Assert.Equal(request, answer.GetRequestId());
                Assert.Equal(ws.MessageCode.Error, answer.GetMessageCode());
                Assert.Contains("Server function " + plugin + " is not configured for " + channel, Encoding.UTF8.GetString(answer.GetPayload()));
            }
        }

        /// <summary>
        /// The client connection limits (ConnectionLimitManager, CoreServicesModule's IConnectionLimiter): a user at his group's limit
        /// is reported as reached; when the config changes his group's limit, his connections are dropped and reported to the
        /// remote client control.
        /// </summary>
        [Fact]
        public void AUsersConnectionsAreDroppedWhenHisGroupsLimitChanges()
        {
            var group = new UserGroup { IsLimitOfClientConnectionsPerUserEnabled = true, LimitOfClientConnectionsPerUser = 1 };
            var op = new User { Name = "op", Group = group };
            var config = new CommonConfig("");
            config.Users.Add(op);
            var connection = new RemoteConnectionInfo(Guid.NewGuid(), "op");
            var removed = new List<object>();
            var notified = new List<object>();
            var registry = Answers.OfCalls<sc.ConnectionRegistry>(call =>
            {
                if (call.MethodName == "RemoveUserConnections")
                    removed.Add(call.Args[0]);
                return call.MethodName == "GetUserConnections" ? new List<Guid> { connection.ClientId }
                    : call.MethodName == "GetAllConnections" ? (object)new List<RemoteConnectionInfo> { connection } : null;
            });
            var control = Answers.OfCalls<rp.IRemoteClientControl>(call => { notified.Add(call.Args[1]); return Task.FromResult(0); });
            var changes = new Changes { Config = config };
            rp.IConnectionLimiter limiter = new rp.ConnectionLimitManager(Answers.OfCalls<ISingleServerConfigReader>(call => null), control, registry, changes);

            Assert.True(limiter.IsConnectionAllowedAsync(op, Guid.NewGuid()).Result);
            changes.Raise();
            Assert.Empty(notified);
            group.LimitOfClientConnectionsPerUser = 2;
            changes.Raise();
            Assert.Equal(new[] { "op" }, (List<string>)removed.Last());
            Assert.Same(connection, ((List<RemoteConnectionInfo>)Assert.Single(notified)).Single());
        }

        private class Reader : ICommonConfigReader
        {
            public CommonConfig Config;
            public CommonConfig GetCommonConfig() => Config;
        }

        private class Changes : ICommonConfigController
        {
            public CommonConfig Config;
            public event Action ConfigOnServerChanged;
            public CommonConfig GetCommonConfig() => Config;
            public void OnConfigChangedCritical() { }
            public void Raise() => ConfigOnServerChanged();
        }

        private static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void Send(ClientWebSocket client, string json) =>
            client.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(json)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();

        private static sc.CommandResponse Receive(ClientWebSocket client)
        {
            var message = new System.IO.MemoryStream();
            var buffer = new byte[65536];
            WebSocketReceiveResult result;
            do
            {
                result = client.ReceiveAsync(new ArraySegment<byte>(buffer), new CancellationTokenSource(20000).Token).Result;
                message.Write(buffer, 0, result.Count);
            } while (!result.EndOfMessage);
            return rp055::RequestProcessors.MessageSerializer.Deserialize(message.ToArray());
        }
    }
}
