extern alias rp055;

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Newtonsoft.Json;
using Xunit;
using rp = rp055::RequestProcessors;
using sc = rp055::ServerCore;
using dto = rp055::Gardalor.Network.WebSockets.Dto;
using gcs = rp055::Gardalor.ClientServer;
using ws = rp055::Gardalor.ClientServer.WebSockets;
using raw = rp055::Gardalor.ClientServer.RawProcessors;

namespace Tests.RequestProcessors
{
    public class RequestProcessorsTests
    {
        private class GeneralConfig : gcs.IGeneralConfigParamsReader
        {
            public bool ConfigExists { get; set; }
            public Guid Id { get; set; }
            public Guid RevId { get; set; }
            public DateTime TimeStamp { get; set; }
            public string Name { get; set; }
        }

        private static List<object> Run<T>(ITypedRequestProcessor processor, T request)
        {
            var sent = new List<object>();
            Assert.Null(processor.Execute(request, sent.Add));
            return sent;
        }

        private static string Http(sc.RequestProcessorBase processor, string path, string post = null, int expectedStatus = 200)
        {
            var body = new MemoryStream();
            var request = new sc.ServerRequestInfo(post == null ? "GET" : "POST", new Uri("http://127.0.0.1:8080/" + path), new NameValueCollection(),
                new MemoryStream(Encoding.UTF8.GetBytes(post ?? string.Empty)),
                new IPEndPoint(IPAddress.Loopback, 8080), new IPEndPoint(IPAddress.Loopback, 50000));
            var response = new sc.ResponseWrapper(body);
            processor.Attach(request, response, new global::AppEnvironment.ClientData("127.0.0.1", 50000, Guid.NewGuid()), null, null);
            processor.Run();
            Assert.Equal(expectedStatus, response.StatusCode);
            return Encoding.UTF8.GetString(body.ToArray());
        }

        [Fact]
        public void ServerConfigurationIsStreamedAsOneObject()
        {
            var config = new GeneralConfig { ConfigExists = true, Id = Guid.NewGuid(), RevId = Guid.NewGuid(), TimeStamp = new DateTime(2026, 1, 2) };
            var sent = Run(new rp.ServerConfigurationRequestProcessor(config), new gcs.ServerConfigurationInfoRequest());
            var info = Assert.IsType<gcs.ServerConfigurationInfo>(Assert.Single(sent));
            Assert.Equal(config.Id, info.Id);
            Assert.Equal(config.RevId, info.RevId);
            Assert.Equal(config.TimeStamp, info.TimeStamp);

            config.ConfigExists = false;
            info = (gcs.ServerConfigurationInfo)Assert.Single(Run(new rp.ServerConfigurationRequestProcessor(config), new gcs.ServerConfigurationInfoRequest()));
            Assert.Equal(Guid.Empty, info.Id);
            Assert.Equal(DateTime.MinValue, info.TimeStamp);
        }

        [Fact]
        public void AutoUpdateStatusTellsAnOutdatedClient()
        {
            var dir = Path.Combine(Path.GetTempPath(), "h055-updates-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var old = sc.ClientUpdateInfo.UpdateDirectory;
            try
            {
                sc.ClientUpdateInfo.UpdateDirectory = dir;
                var request = new sc.AutoUpdateStatusRequest { ProductTypeVersion = "3.6.80", Is64Bit = true };
                Assert.Equal(sc.AutoUpdateStatus.UpToDate, ((sc.AutoUpdateStatusResponse)Assert.Single(Run(new rp.AutoUpdateStatusRequestProcessor(), request))).Status);

                File.WriteAllText(Path.Combine(dir, "OS_Release_x64.zip"), "package");
                File.WriteAllLines(Path.Combine(dir, "version.txt"), new[] { "3.6.84", "3.0" });
                Assert.Equal(sc.AutoUpdateStatus.UpdateAvailable, ((sc.AutoUpdateStatusResponse)Run(new rp.AutoUpdateStatusRequestProcessor(), request)[0]).Status);
                request.ProductTypeVersion = "3.6.84";
                Assert.Equal(sc.AutoUpdateStatus.UpToDate, ((sc.AutoUpdateStatusResponse)Run(new rp.AutoUpdateStatusRequestProcessor(), request)[0]).Status);
                request.Is64Bit = false;
                request.ProductTypeVersion = "3.6.80";
                Assert.Equal(sc.AutoUpdateStatus.UpToDate, ((sc.AutoUpdateStatusResponse)Run(new rp.AutoUpdateStatusRequestProcessor(), request)[0]).Status);
            }
            finally
            {
                sc.ClientUpdateInfo.UpdateDirectory = old;
                Directory.Delete(dir, true);
            }
        }

        private class Connection : sc.CommandContext
        {
            public readonly List<sc.CommandResponse> Sent = new List<sc.CommandResponse>();
            public AuthInfo GetAuthInfo() => null;
            public Guid GetAssignedWorkspaceId() => Guid.Empty;
            public Task SendAsync(sc.CommandResponse response) { Sent.Add(response); return Task.FromResult(0); }
            public Task SendResponseAsync(sc.CommandResponse response) => SendAsync(response);
            public Task SendCommandAsync(sc.CommandResponse response) => SendAsync(response);
            public Task SendMessage(sc.CommandResponse response) => SendAsync(response);
            public WebSocketCloseStatus? CloseStatus;
            public Task CloseAsync(WebSocketCloseStatus closeStatus, string message) { CloseStatus = closeStatus; return Task.FromResult(0); }
            public Task CloseConnectionAsync(WebSocketCloseStatus closeStatus, string message) => CloseAsync(closeStatus, message);
        }

        [Fact]
        public void WebSocketKeepAliveIsAnsweredAndItsLackClosesTheConnection()
        {
            var connection = new Connection();
            var processor = new rp.KeepAliveCommandProcessor(connection, new rp.WebSocketResponseFactory(), null, 300);
            processor.Initialize();
            var command = new dto.KeepAliveCommand { RequestId = Guid.NewGuid(), CommandType = ws.CommandType.KeepAlive };
            Assert.True(processor.ProcessCommandAsync(JsonConvert.SerializeObject(command)).Wait(5000));
            var answer = Assert.Single(connection.Sent);
            Assert.Equal(command.RequestId, answer.GetRequestId());
            Assert.Equal(ws.MessageCode.Success, answer.GetMessageCode());

            for (int i = 0; i < 50 && connection.CloseStatus == null; i++)
                System.Threading.Thread.Sleep(100);
            Assert.Equal(WebSocketCloseStatus.ProtocolError, connection.CloseStatus);
            Assert.Equal(ws.MessageCode.Error, connection.Sent[1].GetMessageCode());
            Assert.Contains("keep-alive expired", Encoding.UTF8.GetString(connection.Sent[1].GetPayload()));
            processor.ReleaseAsync().Wait(5000);
        }

        [Fact]
        public void PolicyFilesAreServed()
        {
            Assert.Contains("<allow-access-from domain=\"*\" />", Http(new rp.CrossDomainRequestProcessor(), "crossdomain.xml"));
            Assert.Contains("<domain uri=\"https://*\"/>", Http(new rp.ClientAccessPolicyRequestProcessor(), "clientaccesspolicy.xml"));
        }

        [Fact]
        public void XmlQueriesAreAnswered()
        {
            var dir = Path.Combine(Path.GetTempPath(), "h055-xml-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            var old = sc.ClientUpdateInfo.UpdateDirectory;
            try
            {
                sc.ClientUpdateInfo.UpdateDirectory = dir;
                File.WriteAllLines(Path.Combine(dir, "version.txt"), new[] { "3.6.84", "3.5" });
                string platform = sc.ApplicationInfo.GetInstance().GetPlatform();
                Func<string, string, string> check = (version, type) => Http(new rp.XmlRequestHandler(null, new sc.ArchiveQueryService()), "xml",
                    "<query><server_login>root</server_login><server_pass_hash></server_pass_hash><query_name>check_client_version</query_name>" +
                    "<query_params><client_version>" + version + "</client_version><client_type>" + type + "</client_type></query_params></query>");

                Assert.Contains("<is_allowed>0</is_allowed>", check("3.0.1", platform));
                Assert.Contains("<is_allowed>1</is_allowed>", check("3.5.2", platform));
                Assert.Contains("<is_allowed>1</is_allowed>", check("3.0.1", "OtherPlatform"));
                var unknown = Http(new rp.XmlRequestHandler(null, new sc.ArchiveQueryService()), "xml",
                    "<query><query_name>no_such_query</query_name><query_params /></query>");
                Assert.Contains("<query_result>Error</query_result>", unknown);
                Assert.Contains("Not found handler for request.", unknown);
            }
            finally
            {
                sc.ClientUpdateInfo.UpdateDirectory = old;
                Directory.Delete(dir, true);
            }
        }

        private class ConfigReader : ICommonConfigReader
        {
            public CommonConfig GetCommonConfig() => new CommonConfig("");
        }

        /// <summary>The running server core as the request layer reads it: each call answered from the table.</summary>
        private class Core : RealProxy
        {
            private readonly Dictionary<string, object> answers;

            private readonly Func<IMethodCallMessage, object> answer;

            public Core(Dictionary<string, object> answers) : base(typeof(sc.IServerCore))
            {
                this.answers = answers;
            }

            /// <summary>Any interface, each call answered by the function.</summary>
            public Core(Type contract, Func<IMethodCallMessage, object> answer) : base(contract)
            {
                this.answer = answer;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                return new ReturnMessage(answer != null ? answer(call) : answers[call.MethodName], null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>A response body that takes writes until the reader has seen enough, then fails them (the client left).</summary>
        private class ClientStream : MemoryStream
        {
            public volatile bool Gone;
            public string Text { get { lock (this) return Encoding.ASCII.GetString(ToArray()); } }
            public override void Write(byte[] buffer, int offset, int count)
            {
                if (Gone)
                    throw new IOException("client gone");
                lock (this) base.Write(buffer, offset, count);
            }
        }

        private static void Serve(sc.RequestProcessorBase processor, string path, string post, Stream output)
        {
            var request = new sc.ServerRequestInfo(post == null ? "GET" : "POST", new Uri("http://127.0.0.1:8080/" + path), new NameValueCollection(),
                new MemoryStream(Encoding.UTF8.GetBytes(post ?? string.Empty)), new IPEndPoint(IPAddress.Loopback, 8080), new IPEndPoint(IPAddress.Loopback, 50000));
            processor.Attach(request, new sc.ResponseWrapper(output), new global::AppEnvironment.ClientData("127.0.0.1", 50000, Guid.NewGuid()), null,
                new AuthInfo { UserName = "op", Password = "pw" });
            processor.Run();
        }

        private static bool WaitFor(Func<bool> condition)
        {
            for (var deadline = DateTime.UtcNow.AddSeconds(20); DateTime.UtcNow < deadline; System.Threading.Thread.Sleep(50))
                if (condition())
                    return true;
            return false;
        }

        /// <summary>
        /// /data (behind its licence check): a session starts its stream with a keep-alive part; an update names the
        /// camera queries, each read from the server's own /video (here the core's address is the gateway stand-in)
        /// and streamed as parts stamped with the query id; a second stream of the same session is refused.
        /// </summary>
        [Fact]
        public void DataSessionStreamsWhatItsQueriesReceive()
        {
            using (var gateway = new GatewayStandIn())
            {
                sc.ServerCoreAccessor.SetCore((sc.IServerCore)new Core(new Dictionary<string, object> { { "ToBaseUri", "http://127.0.0.1:" + gateway.Port } }).GetTransparentProxy());
                var output = new ClientStream();
                var session = Guid.NewGuid();
                var streaming = new System.Threading.Thread(() => Serve(new rp.ArchiveStreamProcessor(new sc.RequestContext(), new NoSettings()), "data?session=" + session, null, output));
                try
                {
                    streaming.Start();
                    Assert.True(WaitFor(() => output.Text.Contains("--myboundary")), output.Text);
                    Assert.Contains("parameter session already exists", Http(new rp.ArchiveStreamProcessor(new sc.RequestContext(), new NoSettings()), "data?session=" + session, expectedStatus: 400));

                    var query = Guid.NewGuid();
                    var channel = Guid.NewGuid();
                    var update = new raw.DataQueryParams();
                    update.QueryCameras.Add(new raw.DataQueryChannelParams { QueryId = query, ChannelId = channel, rawh264 = "true" });
                    var xml = new StringWriter();
                    new System.Xml.Serialization.XmlSerializer(typeof(raw.DataQueryParams)).Serialize(xml, update);
                    Serve(new rp.ArchiveStreamProcessor(new sc.RequestContext(), new NoSettings()), "data?update=1&session=" + session, xml.ToString(), new MemoryStream());

                    Assert.True(WaitFor(() => output.Text.Contains(GatewayStandIn.FrameText)), output.Text);
                    Assert.Contains("Content-Type: image/jpeg\r\nSubContent-Type: realtime", output.Text);
                    Assert.Contains("QueryId: " + query, output.Text);
                    Assert.Contains(gateway.Requests, r => r.StartsWith("GET /video?channelid=" + channel) && r.Contains("login=op") && r.Contains("localrequest=true"));
                }
                finally
                {
                    output.Gone = true;
                    streaming.Join(10000);
                    sc.ServerCoreAccessor.SetCore(null);
                }
            }
        }

        /// <summary>
        /// The legacy channel list (/config, behind its licence check): the config's channels as XML for a user who may
        /// configure; anyone else is refused.
        /// </summary>
        [Fact]
        public void ConfigListsTheChannelsToThoseWhoMayConfigure()
        {
            var channels = new[] { new SecChannel { Id = Guid.NewGuid(), Name = "Gate" }, new SecChannel { Id = Guid.NewGuid(), Name = "Yard" } };
            var reader = (IChannelsConfigReader)new Core(typeof(IChannelsConfigReader), call => channels).GetTransparentProxy();
            Func<bool, IAuthorizator> rights = may => (IAuthorizator)new Core(typeof(IAuthorizator), call => may).GetTransparentProxy();

            var xml = Http(new rp.ConfigRequestProcessor(rights(true), reader), "config");
            var listed = (List<gcs.ChannelInfo>)new System.Xml.Serialization.XmlSerializer(typeof(List<gcs.ChannelInfo>)).Deserialize(new StringReader(xml.Substring(xml.IndexOf('<'))));
            Assert.Equal(new[] { "Gate", "Yard" }, listed.ConvertAll(c => c.Name));
            Assert.Equal(channels[1].Id, listed[1].Id);
            Assert.Contains("Access denied", Http(new rp.ConfigRequestProcessor(rights(false), reader), "config", expectedStatus: 400));
        }

        private class NoSettings : rp.IServerSettingsCache
        {
            public ServerSettings GetCachedServerSettings() => null;
        }

        [Fact]
        public void ServerAvailabilityComesFromTheCoreAndItsArchive()
        {
            var oldFolder = global::ArchiveCommon.ArchivePaths.DataFolder;
            global::ArchiveCommon.ArchivePaths.DataFolder = Path.Combine(Path.GetTempPath(), "h055-archive-" + Guid.NewGuid().ToString("N"));
            var archive = new global::ArchiveStorage.ArchiveManager(new global::Gardalor.Archiving.ArchiveConfig(), false, new global::ArchiveCommon.ArchiveSettings(),
                new global::ArchiveCommon.FrameDecodingService(), new ConfigReader());
            var answers = new Dictionary<string, object> { { "GetServerId", Guid.NewGuid() }, { "GetServerState", ServerStates.Active },
                { "CheckIfApplyingConfig", true }, { "GetArchiveService", archive } };
            try
            {
                sc.ServerCoreAccessor.SetCore((sc.IServerCore)new Core(answers).GetTransparentProxy());
                archive.SetErrorInAllDrivesCorrupted(true);
                var info = (sc.ServerIsAvailableInfo)Assert.Single(Run(new rp.ServerIsAvailableRequestProcessor(), new sc.ServerIsAvailableRequest()));
                Assert.Equal(answers["GetServerId"], info.ServerId);
                Assert.True(info.IsActive);
                Assert.True(info.IsApplyingSingleServerConfig);
                Assert.True(info.IsErrorInFramesSaving);

                answers["GetServerState"] = ServerStates.Starting;
                archive.SetErrorInAllDrivesCorrupted(false);
                info = (sc.ServerIsAvailableInfo)Run(new rp.ServerIsAvailableRequestProcessor(), new sc.ServerIsAvailableRequest())[0];
                Assert.False(info.IsActive);
                Assert.False(info.IsErrorInFramesSaving);
            }
            finally
            {
                sc.ServerCoreAccessor.SetCore(null);
                if (Directory.Exists(global::ArchiveCommon.ArchivePaths.DataFolder))
                    Directory.Delete(global::ArchiveCommon.ArchivePaths.DataFolder, true);
                global::ArchiveCommon.ArchivePaths.DataFolder = oldFolder;
            }
        }
    }
}

namespace Tests.RequestProcessors
{
    // The current host is process-wide.
    [Collection("Licensing")]
    public class RequestProcessorsModuleTests
    {
        class Handler : global::AppServices.CommandHandler
        {
            public void Handle(global::AppServices.ServiceProvider serviceProvider) { }
            public void Dispatch(global::AppServices.CommandRequest request) { request.Terminate(0, "test done"); }
            public void Release() { }
        }

        [Fact]
        public void TheModulesRegisterTheAssemblysRequestProcessors()
        {
            var host = global::AppServices.ServiceHostFactory.Start<rp.AppServicesModule>(
                new global::ServiceHosting.ServiceHost(new Handler(), new global::App.Client.ServerService("RequestProcessorsTest")),
                new global::ServiceHosting.StartupArguments(new[] { "exe" }, true));
            var types = host.GetRequestProcessors().GetRequestProcessorTypes();
            Assert.Contains(typeof(rp.ServerConfigurationRequestProcessor), types);   // typed (binary client protocol)
            Assert.Contains(typeof(rp.CrossDomainRequestProcessor), types);           // HTTP
            Assert.DoesNotContain(typeof(rp.WebSocketResponseFactory), types);
            Assert.True(host.GetServiceProvider().IsRegistered(typeof(sc.ClientResponder)));
        }
    }
}
