extern alias sa001;
extern alias rp055;
extern alias a010;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using AppServices;
using BotServices;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.MessengerBotIntegrationDTO;
using Gardalor.RealTimeFrameProviding;
using Newtonsoft.Json.Linq;
using ServiceHosting;
using sa001::Gardalor.MessengerBotIntegration.Responses;
using sa001::SmartAssistantHandlers;
using Xunit;

namespace Tests.SmartAssistantHandlers
{
    /// <summary>The messenger-bot module in a host with the server's services, against the bot/assistant stand-in.</summary>
    public class SmartAssistantHandlersTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

        private class Service : ServiceProcessDescription { public Service() : base("BotTest") { } }

        private class Handler : CommandHandler
        {
            public void Handle(ServiceProvider serviceProvider) { }
            public void Dispatch(CommandRequest request) { }
            public void Release() { }
        }

        /// <summary>The server's side the module reads: its config, channels, users and reserve state.</summary>
        private class ServerSide : ISingleServerConfigReader, ICommonConfigReader, ICommonConfigController, IServerReserving, ILicenseParametersReader,
            IDeviceRegistry, Gardalor.RealTimeFrameProviding.IRtChannelsProvider, rp055::RequestProcessors.IMobilePushService, Gardalor.Config.IAuthorizator, IServersConfigReader
        {
            public CommonConfig Config;
            public readonly Dictionary<Guid, RealTimeCameraChannel> Channels = new Dictionary<Guid, RealTimeCameraChannel>();
            public SingleServerConfig TryGetSingleServerConfig() => new SingleServerConfig { Config = Config };
            public CommonConfig GetCommonConfig() => Config;
            public ServersConfig GetConfig() => new ServersConfig(Config);
            public event Action ConfigOnServerChanged { add { } remove { } }
            public void OnConfigChangedCritical() { }
            public bool IsReservedModeActived => false;
            public IEnumerable<SecChannel> AllReservedChannels => new SecChannel[0];
            public IEnumerable<SecChannel> ChangedReservedChannels => new SecChannel[0];
            public void UpdateServerUnavailableStatus(Guid serverId, bool isAvailable) { }
            public LicParams LicenseParameters => null;
            public LicenseInformation LicenseInformation => null;
            public RealTimeCameraChannel GetRealTimeCameraChannel(Guid channelId) => Channels.TryGetValue(channelId, out var c) ? c : null;
            public event Action<Guid> RtChannelAdded { add { } remove { } }
            public event Action<Guid> RtChannelStarted { add { } remove { } }
            public event Action<Guid> RtChannelRemoved { add { } remove { } }
            public IEnumerable<rp055::Gardalor.MobilePushDeviceInfo> Devices() => new rp055::Gardalor.MobilePushDeviceInfo[0];
            public bool IsDeviceSubscribed(rp055::Gardalor.MobilePushDeviceInfo deviceInfo) => false;
            public bool SubscribeDevice(rp055::Gardalor.MobilePushDeviceInfo deviceInfo) => true;
            public bool UnsubscribeDevice(rp055::Gardalor.MobilePushDeviceInfo deviceInfo) => true;
            public User TryGetAuthenticatedUser(AuthInfo authInfo) => Config.Users.FirstOrDefault(u => u.Name == authInfo.UserName && u.PassHash == authInfo.Password);
            public bool AuthenticateSuperUser(AuthInfo authInfo) => authInfo.UserName == Config.SuperUser && authInfo.Password == Config.SuperPass;
            public bool CanConfigure(AuthInfo authInfo) => false;
            public bool CanConfigure(User user) => false;
            public bool IsGrantedRtForUser(User user, Guid channelId) => user != null;
            public bool IsGrantedRtForUser(AuthInfo authInfo, Guid channelId) => TryGetAuthenticatedUser(authInfo) != null;
            public bool IsGrantedArchiveForUser(User user, Guid channelId) => Config.IsGrantedArchiveForUser(user, channelId);
            public bool IsGrantedArchiveForUser(AuthInfo authInfo, Guid channelId) => Config.IsGrantedArchiveForUser(TryGetAuthenticatedUser(authInfo), channelId);
        }

        /// <summary>The server's channel events (the module's own relay is held out).</summary>
        private class Relay : IChannelEventRelay
        {
            public event Action<CoreEvent> CoreEventRaised;
            public bool Started;
            public void Start() => Started = true;
            public void Stop() => Started = false;
            public void Raise(CoreEvent e) => CoreEventRaised?.Invoke(e);
        }

        /// <summary>The face plug-in's (019) recognition event of a person.</summary>
        private static FaceRecognition.Events.FaceDetectedNotifyEvent FaceSeen(Guid person, DateTime? at = null) => new FaceRecognition.Events.FaceDetectedNotifyEvent(at ?? DateTime.UtcNow, person, "", true,
            "Doe", "Jane", "", "", "", new System.Windows.Rect(0.1, 0.2, 0.3, 0.4), null, 0.93, 30, FaceRecognition.Common.FaceGender.Female, null, FaceRecognition.Common.FaceEmotion.Neutral, 0.5, Guid.NewGuid(), false, false);

        /// <summary>The server's push dispatcher (055 MessageDispatcher's interface): the batches its push queue gives it.</summary>
        private class Dispatcher : rp055::RequestProcessors.IMobilePushSender
        {
            public readonly System.Collections.Concurrent.BlockingCollection<rp055::Gardalor.MobilePush.MobilePushRunnableMessage> Sent =
                new System.Collections.Concurrent.BlockingCollection<rp055::Gardalor.MobilePush.MobilePushRunnableMessage>();
            public void SendPushMessages(IEnumerable<rp055::Gardalor.MobilePush.MobilePushRunnableMessage> messages) { foreach (var m in messages) Sent.Add(m); }
        }

        private class Root : HostModule
        {
            public static ServerSide Server;
            public static Relay Events;
            public static Dispatcher Pushes;
            public override void RegisterSubModules(SubModuleRegistry modules, ModuleRegistrationContext context) { modules.AddModule<MessengerBotModule>(); }
            public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
            {
                services.AddInstance<ISingleServerConfigReader>(Server);
                services.AddInstance<ICommonConfigReader>(Server);
                services.AddInstance<ICommonConfigController>(Server);
                services.AddInstance<IServerReserving>(Server);
                services.AddInstance<ILicenseParametersReader>(Server);
                services.AddInstance<IDeviceRegistry>(Server);
                services.AddInstance<Gardalor.RealTimeFrameProviding.IRtChannelsProvider>(Server);
                services.AddInstance<rp055::RequestProcessors.IMobilePushService>(Server);
                services.AddInstance<Gardalor.Config.IAuthorizator>(Server);
                services.AddInstance<IChannelEventRelay>(Events);
                services.AddInstance<IServersConfigReader>(Server);
                services.AddInstance<rp055::ServerCore.MobilePushService>(new rp055::RequestProcessors.MobilePushSender(Pushes, new rp055::RequestProcessors.InactiveDeviceCleaner(Server), Server));
            }
        }

        private static readonly Guid ServerId = Guid.NewGuid();
        private static readonly Guid Camera = Guid.NewGuid();
        private static readonly Guid FaceAnalyst = new Guid("F5F3730A-715B-402D-A660-EAAE2832A613");

        /// <summary>One server (its own address), one camera with face recognition and one disabled, an operator.</summary>
        private static ServerSide CreateServer(Guid systemToken)
        {
            var config = new CommonConfig("hash") { SuperUser = "root", SuperPass = "rootpass" };
            config.Servers.Add(new SecServer { Id = ServerId, Name = "srv", Ip = "127.0.0.1", Port = 18080 });
            var camera = new SecChannel { Id = Camera, Name = "Gate", UseAnalysts = true };
            camera.AttachedAnalysts.Add(FaceAnalyst);
            var disabled = new SecChannel { Id = Guid.NewGuid(), Name = "Off", IsDisabled = true };
            config.ChannelsConfig.AddChannel(null, camera);
            config.ChannelsConfig.AddChannel(null, disabled);
            config.ChannelsBindings[camera.Id] = new ChannelBindings { ServerId = ServerId };
            config.ChannelsBindings[disabled.Id] = new ChannelBindings { ServerId = ServerId };
            var group = new UserGroup { Id = Guid.NewGuid(), Name = "Operators" };
            config.UserGroups.Add(group);
            config.Users.Add(new User { Id = Guid.NewGuid(), Name = "op", PassHash = "pw", Group = group });
            config.BotServiceSettings = new BotServiceSettings { SystemToken = systemToken, CompanyAccount = new AccountCredential { UserName = "company", PasswordHash = "hash1" } };
            var server = new ServerSide { Config = config };
            server.Channels[Camera] = new RealTimeCameraChannel(config.ChannelsConfig.SecChannels.First(c => c.Id == Camera));
            return server;
        }

        private static ServiceHosting.ServiceHost StartHost(ServerSide server, BotServicesStandIn services)
        {
            Root.Server = server;
            Root.Events = new Relay();
            Root.Pushes = new Dispatcher();
            DebugParams.Instance.DebugSmartAssistantParams.WebServiceAddress = services.BaseUrl;
            var host = ServiceHostFactory.Start<Root>(new ServiceHosting.ServiceHost(new Handler(), new Service()), new StartupArguments(new string[0], false));
            host.GetServiceProvider().GetService<sa001::MessengerBotCommon.BotUrlProvider>().BotUrl = services.BaseUrl;
            return host;
        }

        private static string Basic(string user, string password) => "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password));

        [Fact]
        public void BotSessionOpensTheHubWithTheServersHeadersAnswersRequestsAndFollowsTheConfig()
        {
            using (var services = new BotServicesStandIn())
            {
                services.AddAccount("company", "hash1");
                var token = Guid.NewGuid();
                var server = CreateServer(token);
                var provider = StartHost(server, services).GetServiceProvider();
                var bot = provider.GetService<IBotService>();

                // The config turns the bot on; the session carries the server id, system token and account.
                Assert.True(bot.UpdateConfigAsync(server.Config).Wait(Wait));
                var client = services.WaitForClient(BotServicesStandIn.BotHub, Wait);
                Assert.NotNull(client);
                Assert.Equal(ServerId.ToString(), client.Query["ServerId"]);
                Assert.Equal(token.ToString(), client.Query["SystemToken"]);
                Assert.Equal(Basic("company", "hash1"), client.Headers["authorization"]);
                var update = services.WaitForCall(BotServicesStandIn.BotHub, "UpdateConfig", Wait);
                Assert.Equal(token, (Guid)update.Arguments[0]["SystemToken"]);
                Assert.Equal(ServerId, (Guid)update.Arguments[0]["Config"]["Servers"][0]["Id"]);
                Assert.Equal(new[] { "Gate", "Off" }, update.Arguments[0]["Config"]["Channels"].Select(c => (string)c["Name"]).OrderBy(n => n));

                // A server-info request of the bot is answered from the server's channels (the camera's stream is stopped).
                var requestId = Guid.NewGuid();
                Assert.Equal(1, services.SendRequest(BotServicesStandIn.BotHub, new { RequestId = requestId, Type = "GetServerInfo", Parameters = new { ChannelId = Camera } }));
                var info = services.WaitForCall(BotServicesStandIn.BotHub, "PostServerInfo", Wait);
                Assert.Equal(requestId, (Guid)info.Arguments[0]["RequestId"]);
                Assert.Equal(ServerId, (Guid)info.Arguments[0]["ServerId"]);
                Assert.Equal(1, (int)info.Arguments[0]["ChannelsInfo"]["TotalChannelsCount"]);
                Assert.Equal("Gate", (string)info.Arguments[0]["ChannelsInfo"]["BrokenChannelsName"][0]);

                // As the session opens the bus finds the channel's status (its stream stopped: disconnected) and the bot gets it;
                // a published channel status change goes to the bot, other system events do not.
                Assert.Equal(Camera, (Guid)services.WaitForCall(BotServicesStandIn.BotHub, "PostSystemEvent", Wait).Arguments[0]["EventSourceId"]);
                var bus = (sa001::MessengerBotCommon.SystemEventBus)provider.GetService<sa001::MessengerBotCommon.IEventBus>();
                bus.Publish(new sa001::MessengerBotCommon.SystemEventArgs(sa001::Gardalor.SelfDiagnostics.Issues.IssueCode.Unknown, Guid.NewGuid(), "other"));
                bus.Publish(new sa001::MessengerBotCommon.SystemEventArgs(sa001::Gardalor.SelfDiagnostics.Issues.IssueCode.ChannelStatusChanged, Camera, "Gate"));
                var monitoring = services.WaitForCall(BotServicesStandIn.BotHub, "PostSystemEvent", Wait);
                Assert.Equal(Camera, (Guid)monitoring.Arguments[0]["EventSourceId"]);
                Assert.Equal(token, (Guid)monitoring.Arguments[0]["SystemToken"]);
                Assert.Null(services.WaitForCall(BotServicesStandIn.BotHub, "PostSystemEvent", TimeSpan.FromSeconds(1)));

                // A new system token deletes the old system at the bot and reconnects under the new one.
                var newToken = Guid.NewGuid();
                server.Config.BotServiceSettings = new BotServiceSettings { SystemToken = newToken, CompanyAccount = server.Config.BotServiceSettings.CompanyAccount };
                Assert.True(bot.UpdateConfigAsync(server.Config).Wait(Wait));
                Assert.Equal(token, (Guid)services.WaitForCall(BotServicesStandIn.BotHub, "DeleteSystem", Wait).Arguments[0]);
                Assert.NotNull(services.WaitForCall(BotServicesStandIn.BotHub, "UpdateConfig", Wait, c => (Guid)c.Arguments[0]["SystemToken"] == newToken));
                Assert.Equal(newToken.ToString(), services.WaitForClient(BotServicesStandIn.BotHub, Wait).Query["SystemToken"]);

                // Turned off in the config: the session closes.
                server.Config.BotServiceSettings = new BotServiceSettings { SystemToken = newToken, IsBotServiceIntegrationDisabled = true };
                Assert.True(bot.UpdateConfigAsync(server.Config).Wait(Wait));
                Assert.False(provider.GetService<IMessengerBotClient>().IsConnected);

                // Turned off and on again with the same token and account: the session opens again.
                var account = new AccountCredential { UserName = "company", PasswordHash = "hash1" };
                server.Config.BotServiceSettings = new BotServiceSettings { SystemToken = newToken, CompanyAccount = account, IsBotServiceIntegrationDisabled = true };
                Assert.True(bot.UpdateConfigAsync(server.Config).Wait(Wait));
                server.Config.BotServiceSettings = new BotServiceSettings { SystemToken = newToken, CompanyAccount = account };
                Assert.True(bot.UpdateConfigAsync(server.Config).Wait(Wait));
                Assert.True(provider.GetService<IMessengerBotClient>().IsConnected);
            }
        }

        [Fact]
        public void AssistantLinkOpensOnTheServersRequestSendsTheConfigAnswersRequestsAndNotifiesOfPersons()
        {
            using (var services = new BotServicesStandIn())
            {
                var server = CreateServer(Guid.NewGuid());
                // The server's REST API (face database, frames) at the stand-in's address: it knows no faces.
                server.Config.Servers[0].Port = new Uri(services.BaseUrl).Port;
                var host = StartHost(server, services);
                var provider = host.GetServiceProvider();

                // The server's request processors; the diagnostic info answers from the server's config and channels.
                var processors = host.GetRequestProcessors().GetRequestProcessorTypes();
                Assert.Contains(typeof(ConnectToSmartAssistantProcessor), processors);
                Assert.Contains(typeof(ServerDiagnosticInfoProcessor), processors);
                object sent = null;
                Assert.Null(provider.GetService<ServerDiagnosticInfoProcessor>().Execute(
                    new sa001::MessengerBotIntegration.SmartAssistant.RequestProcessors.ServerDiagnosticInfoRequest(new ServerUrls(services.BaseUrl)), o => sent = o));
                var diagnostic = Assert.IsType<sa001::Gardalor.MessengerBotIntegration.DataTransferObject.ServerInfoResponse>(sent);
                Assert.Equal(ServerId, diagnostic.ServerId);
                Assert.Equal(1, diagnostic.ChannelsInfo.TotalChannelsCount);
                Assert.Equal(new[] { "Gate" }, diagnostic.ChannelsInfo.BrokenChannelsName);

                // "connecttosmartassistant" answers at once and starts the link.
                var processor = provider.GetService<ConnectToSmartAssistantProcessor>();
                var response = new a010::AppEnvironment.RawHttpResponse();
                processor.Attach(new a010::AppEnvironment.RawHttpRequest("GET", new Uri(services.BaseUrl + "connecttosmartassistant")), response, AuthInfo.GetDefault(), null);
                processor.ProcessRequest();
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);

                // The link names the server and its config storage, then sends the configs and capabilities.
                var client = services.WaitForClient(BotServicesStandIn.AssistantHub, Wait);
                Assert.NotNull(client);
                Assert.Equal(ServerId.ToString(), client.Query["ServerId"]);
                Assert.Equal(ServerId.ToString(), client.Query["SystemToken"]);
                var configs = services.WaitForCall(BotServicesStandIn.AssistantHub, "UpdateConfigsAsync", Wait);
                Assert.Equal(ServerId, (Guid)configs.Arguments[0]["SystemToken"]);
                Assert.Equal(FaceAnalyst, (Guid)configs.Arguments[1]["plugins"].Single()["id"]);
                var capabilities = services.WaitForCall(BotServicesStandIn.AssistantHub, "UpdateServerCapabilities", Wait);
                Assert.Equal(ServerId, (Guid)capabilities.Arguments[0]);
                Assert.Contains("getarchivefragments", capabilities.Arguments[1].Select(t => (string)t));

                // A request of the assistant is answered for the user it names; wrong credentials get no user.
                var requestId = Guid.NewGuid();
                services.SendRequest(BotServicesStandIn.AssistantHub, new { RequestId = requestId, Type = "GetUser", Parameters = new JObject(), Login = "op", Password = "pw" });
                var answer = JObject.Parse((string)services.WaitForCall(BotServicesStandIn.AssistantHub, "PostServerResponseAsync", Wait).Arguments[0]);
                Assert.Equal(requestId, (Guid)answer["RequestId"]);
                var payload = JObject.Parse((string)answer["Response"]);
                Assert.Equal(200, (int)payload["Code"]);
                Assert.Equal("op", (string)payload["Payload"]["Name"]);

                services.SendRequest(BotServicesStandIn.AssistantHub, new { RequestId = Guid.NewGuid(), Type = "GetSystemInfo", Parameters = new JObject(), Login = "op", Password = "wrong" });
                var refused = JObject.Parse((string)JObject.Parse((string)services.WaitForCall(BotServicesStandIn.AssistantHub, "PostServerResponseAsync", Wait).Arguments[0])["Response"]);
                Assert.Equal(401, (int)refused["Code"]);

                // A subscriber with archive access to the camera is told when the person is seen there.
                var person = Guid.NewGuid();
                var subscriber = Guid.NewGuid();
                services.SendRequest(BotServicesStandIn.AssistantHub, new { RequestId = Guid.NewGuid(), Type = "notifywhen/facecome", Login = "op", Password = "pw",
                    Parameters = new JObject { ["PersonId"] = person, ["SmartAssistantUserId"] = subscriber, ["ModuleName"] = "faces", ["Device"] = new JObject { ["PushToken"] = "t", ["Platform"] = 1 } } });
                var deadline = DateTime.UtcNow + Wait;
                while (!Root.Events.Started && DateTime.UtcNow < deadline)
                    System.Threading.Thread.Sleep(50);
                Assert.True(Root.Events.Started);
                Root.Events.Raise(CoreEvent.CreateChannelEvent(Guid.NewGuid(), FaceSeen(person), null));
                Root.Events.Raise(CoreEvent.CreateChannelEvent(Camera, FaceSeen(Guid.NewGuid()), null));
                Root.Events.Raise(CoreEvent.CreateChannelEvent(Camera, FaceSeen(person), null));
                var notification = services.WaitForCall(BotServicesStandIn.AssistantHub, "PostNotifyPersonAsync", Wait);
                var told = notification.Arguments[0]["Payload"];
                Assert.Equal(person, (Guid)told["PersonId"]);
                Assert.Equal(Camera, (Guid)told["CameraId"]);
                Assert.Equal("Gate", (string)told["CameraName"]);
                Assert.Equal(subscriber, (Guid)told["UsersToNotify"].Single());
                Assert.Equal(ServerId, (Guid)told["ServerId"]);
                Assert.Null(services.WaitForCall(BotServicesStandIn.AssistantHub, "PostNotifyPersonAsync", TimeSpan.FromSeconds(1)));
            }
        }

        [Fact]
        public void BotAccountClientKeepsTheSystemsUsersAndChecksCodes()
        {
            using (var services = new BotServicesStandIn())
            {
                var server = CreateServer(Guid.NewGuid());
                var provider = StartHost(server, services).GetServiceProvider();
                var api = provider.GetService<sa001::MessengerBotCommon.ISystemBotApi>();
                var users = provider.GetService<sa001::MessengerBotCommon.IMessengerBotApi>();
                var account = server.Config.BotServiceSettings.CompanyAccount;
                var system = server.Config.BotServiceSettings.SystemToken;

                // Account, system and users over the REST API.
                Assert.Equal(ResultStatus.Unauthorized, api.CreateSystem(account, system).Result.Status);
                Assert.Equal(ResultStatus.Success, api.CreateAccount(account).Result.Status);
                Assert.Equal(ResultStatus.Conflict, api.CreateAccount(account).Result.Status);
                Assert.Equal(ResultStatus.Success, api.CreateSystem(account, system).Result.Status);
                var user = new BotUser { Token = Guid.NewGuid(), Name = "Ann", Email = "ann@example.org", GroupToken = server.Config.UserGroups[0].Id };
                Assert.Equal(ResultStatus.Success, users.AddUserToSystem(account, system, user).Result.Status);
                Assert.Equal(ResultStatus.Success, api.SendUserInvite(account, system, user).Result.Status);
                var listed = users.GetSystemUsers(account, system).Result;
                Assert.Equal(ResultStatus.Ok, listed.Status);
                Assert.Equal("ann@example.org", listed.Value.Single().Email);
                Assert.Equal(ResultStatus.Success, users.RemoveSystemUser(account, system, user.Token).Result.Status);
                Assert.Empty(users.GetSystemUsers(account, system).Result.Value);
                Assert.Equal(ResultStatus.NotFound, users.RemoveSystemUser(account, system, user.Token).Result.Status);

                // Codes: only the code made for the resource validates.
                Assert.Equal(ResultStatus.Success, api.CreateConfirmationCode("company", ConfirmationCodeType.PasswordRecovery).Result.Status);
                int code = services.GetConfirmationCode("company");
                Assert.Equal(ResultStatus.BadRequest, api.ValidateConfirmationCode("company", code + 1).Result.Status);
                Assert.Equal(ResultStatus.Success, api.ValidateConfirmationCode("company", code).Result.Status);

                // A 200 body sent chunked (no declared length) is read to its end.
                var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                free.Start();
                var url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
                free.Stop();
                using (var chunked = new HttpListener { Prefixes = { url } })
                {
                    chunked.Start();
                    chunked.BeginGetContext(r =>
                    {
                        var context = chunked.EndGetContext(r);
                        context.Response.SendChunked = true;
                        var body = Encoding.UTF8.GetBytes("[{\"Email\":\"bob@example.org\"}]");
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }, null);
                    provider.GetService<sa001::MessengerBotCommon.BotUrlProvider>().BotUrl = url;
                    Assert.Equal("bob@example.org", users.GetSystemUsers(account, system).Result.Value.Single().Email);
                }
            }
        }

        [Fact]
        public void AFailedAddOfAPersonWhoseErrorBodyHasNoMessageIsAnUnknownError()
        {
            var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            using (var faces = new HttpListener { Prefixes = { url } })
            {
                faces.Start();
                faces.BeginGetContext(r =>
                {
                    var context = faces.EndGetContext(r);
                    context.Response.StatusCode = 400;
                    var body = Encoding.UTF8.GetBytes("{\"code\":400}");
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }, null);
                var added = new FaceApiClient(new ServerUrls(url, url)).AddPerson(AuthInfo.GetDefault(),
                    new sa001::MessengerBotIntegration.SmartAssistant.RequestParameters.AddPersonRequestParameters { Module = "faces" }).Result;
                Assert.Equal(HttpStatusCode.BadRequest, added.Code);
                Assert.Equal(sa001::MessengerBotIntegration.SmartAssistant.Types.AddPersonCommandResult.UnknowError, added.Payload);
            }
        }

        /// <summary>
        /// The server's request port as the person search meets it: special-event requests (request protocol) answered from
        /// its face events, and the single-frame HTTP API ("mobile?oneframeonly") answered with a JPEG.
        /// </summary>
        private sealed class ArchivePort : IDisposable
        {
            private readonly System.Net.Sockets.TcpListener _listener = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            public readonly System.Collections.Concurrent.ConcurrentQueue<object> Requests = new System.Collections.Concurrent.ConcurrentQueue<object>();
            public readonly List<CoreEvent> Events = new List<CoreEvent>();
            public readonly List<Tuple<DateTime, DateTime>> Fragments = new List<Tuple<DateTime, DateTime>>();

            public ArchivePort()
            {
                _listener.Start();
                new System.Threading.Thread(Serve) { IsBackground = true }.Start();
            }

            public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

            private void Serve()
            {
                try
                {
                    while (true)
                        using (var client = _listener.AcceptTcpClient())
                        {
                            var stream = client.GetStream();
                            var head = new byte[4];
                            client.Client.Receive(head, System.Net.Sockets.SocketFlags.Peek);
                            if (Encoding.ASCII.GetString(head) == "GET ")
                            {
                                var line = new System.IO.StreamReader(stream).ReadLine();
                                Requests.Enqueue(line);
                                var jpeg = new System.IO.MemoryStream();
                                using (var picture = new System.Drawing.Bitmap(64, 48))
                                    picture.Save(jpeg, System.Drawing.Imaging.ImageFormat.Jpeg);
                                var body = Encoding.ASCII.GetBytes("Content-Type: image/jpeg\r\n\r\n").Concat(jpeg.ToArray()).ToArray();
                                var header = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                                stream.Write(header, 0, header.Length);
                                stream.Write(body, 0, body.Length);
                                continue;
                            }
                            Gardalor.Network.RequestFraming.TryReadObject(stream, out object request);
                            Requests.Enqueue(request);
                            if (request is rp055::ServerCore.GetFragmentsRudeRequest rude)
                            {
                                Gardalor.Network.RequestFraming.WriteObject(stream, Fragments.Select(f => new Gardalor.Archiving.VideoFragment(rude.ChannelId,
                                    new Gardalor.Archiving.FrameLink(rude.ChannelId, f.Item1, null), new Gardalor.Archiving.FrameLink(rude.ChannelId, f.Item2, null))).ToArray());
                                Gardalor.Network.RequestFraming.WriteEnd(stream);
                                continue;
                            }
                            var options = ((rp055::ServerCore.SpecialEventsRequest)request).Options;
                            Gardalor.Network.RequestFraming.WriteObject(stream, new Gardalor.Archiving.FindSpecialEventsResult(null, Events.Where(e => options.SelectedChannels.Items.Contains(e.ChannelId))
                                .Where(e => options.QueryOptions.Comparisons[0][0].Data.Equals(((FaceRecognition.Events.FaceDetectedNotifyEvent)e.RawEvent).FaceId)).Take(options.Limit).ToArray()));
                            Gardalor.Network.RequestFraming.WriteEnd(stream);
                        }
                }
                catch (Exception)
                {
                }
            }

            public void Dispose() => _listener.Stop();
        }

        private static void ConnectAssistant(ServiceHosting.ServiceHost host, BotServicesStandIn services)
        {
            var processor = host.GetServiceProvider().GetService<ConnectToSmartAssistantProcessor>();
            processor.Attach(new a010::AppEnvironment.RawHttpRequest("GET", new Uri(services.BaseUrl + "connecttosmartassistant")), new a010::AppEnvironment.RawHttpResponse(), AuthInfo.GetDefault(), null);
            processor.ProcessRequest();
            Assert.NotNull(services.WaitForCall(BotServicesStandIn.AssistantHub, "UpdateConfigsAsync", Wait));
        }

        [Fact]
        public void BotPushNotificationsGoThroughTheServersPushQueueToItsDispatcher()
        {
            using (var services = new BotServicesStandIn())
            {
                var server = CreateServer(Guid.NewGuid());
                var host = StartHost(server, services);
                ConnectAssistant(host, services);
                var op = server.Config.Users[0];
                var at = new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc);

                // "sendpushnotifications": each notification (a null one skipped) goes to the server's push queue as a message for this server's users' devices.
                var notification = JObject.FromObject(new { ChannelId = Camera.ToString(), ServerId = ServerId.ToString(), EventType = "FaceSeen", ChannelName = "Gate",
                    DateTime = at, MessageToSend = "Jane at the gate", UsersToSend = new[] { new { Id = op.Id, Name = op.Name } } });
                services.SendRequest(BotServicesStandIn.AssistantHub, new { RequestId = Guid.NewGuid(), Type = "sendpushnotifications",
                    Parameters = new JObject { ["PushNotifications"] = new JArray(notification, JValue.CreateNull()) } });
                Assert.True(Root.Pushes.Sent.TryTake(out var message, Wait));
                Assert.Equal(rp055::Gardalor.MobilePush.MobilePushSendType.UsersOnly, message.SendType);
                Assert.Equal(new[] { "Jane at the gate", "FaceSeen", "Gate", Camera.ToString(), ServerId.ToString() },
                    new[] { message.MessageToSend, message.EventType, message.ChannelName, message.ChannelId, message.ServerId });
                Assert.Equal(at, message.DateTime.ToUniversalTime());
                var user = Assert.Single(message.UsersToSend);
                Assert.Equal(op.Id, user.Id);
                Assert.Equal("op", user.Name);
                Assert.False(Root.Pushes.Sent.TryTake(out _, 500));
            }
        }

        [Fact]
        public void PersonSearchFindsThePersonsFaceEventsInTheServersArchiveWithAPhotoOfTheLast()
        {
            using (var services = new BotServicesStandIn())
            using (var archive = new ArchivePort())
            {
                var server = CreateServer(Guid.NewGuid());
                server.Config.Servers[0].Port = archive.Port;
                var host = StartHost(server, services);
                var person = Guid.NewGuid();
                var t0 = new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc);
                archive.Events.AddRange(new[] { CoreEvent.CreateChannelEvent(Camera, FaceSeen(person, t0.AddMinutes(3)), null),
                    CoreEvent.CreateChannelEvent(Camera, FaceSeen(Guid.NewGuid(), t0.AddMinutes(2)), null), CoreEvent.CreateChannelEvent(Camera, FaceSeen(person, t0.AddMinutes(1)), null) });
                ConnectAssistant(host, services);

                // "showwhen/faceseen": the face events (019's type) of the person on the face cameras, oldest first, the last with its photo.
                services.SendRequest(BotServicesStandIn.AssistantHub, new { RequestId = Guid.NewGuid(), Type = "showwhen/faceseen", Login = "op", Password = "pw",
                    Parameters = new JObject { ["PersonId"] = person, ["StartTimeUtc"] = t0, ["FinishTimeUtc"] = t0.AddHours(1), ["MaxEntryCount"] = 5, ["SearchLastAppearance"] = false } });
                var answer = JObject.Parse((string)JObject.Parse((string)services.WaitForCall(BotServicesStandIn.AssistantHub, "PostServerResponseAsync", Wait).Arguments[0])["Response"]);
                Assert.Equal(200, (int)answer["Code"]);
                var found = (JArray)answer["Payload"];
                Assert.Equal(new[] { t0.AddMinutes(1), t0.AddMinutes(3) }, found.Select(f => ((DateTime)f["found_time_utc"]).ToUniversalTime()));
                Assert.All(found, f => Assert.Equal(Camera, (Guid)f["camera_id"]));
                Assert.Equal("", (string)found[0]["photo_base64"]);
                using (var photo = new System.Drawing.Bitmap(new System.IO.MemoryStream(Convert.FromBase64String((string)found[1]["photo_base64"]))))
                    Assert.Equal(64, photo.Width);

                var asked = archive.Requests.OfType<rp055::ServerCore.SpecialEventsRequest>().Single();
                Assert.Equal(new Guid("427F1CC3-2C2F-4F50-8865-56AE99C3610D"), asked.Options.SelectedEventTypeId);
                Assert.Equal(new[] { Camera }, asked.Options.SelectedChannels.Items);
                Assert.Equal(Gardalor.NewArchive.ArchiveTypes.Main, asked.Options.ArchiveType);
                Assert.Contains(archive.Requests.OfType<string>(), l => l.Contains("/mobile?oneframeonly=true&channelid=" + Camera) && l.Contains("mode=archive"));
            }
        }

        [Fact]
        public void ArchiveFragmentsAreGatheredFromTheCamerasServerAndItsReserveWithoutRepeats()
        {
            using (var services = new BotServicesStandIn())
            using (var main = new ArchivePort())
            using (var reserve = new ArchivePort())
            {
                var server = CreateServer(Guid.NewGuid());
                var t0 = new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc);
                var mainServer = new SecServer { Id = Guid.NewGuid(), Name = "main", Ip = "127.0.0.1", Port = main.Port };
                var reserveServer = new SecServer { Id = Guid.NewGuid(), Name = "reserve", Ip = "127.0.0.1", Port = reserve.Port };
                server.Config.Servers.AddRange(new[] { mainServer, reserveServer });
                server.Config.ChannelsBindings[Camera] = new ChannelBindings { ServerId = mainServer.Id, ReservedServerId = reserveServer.Id };
                main.Fragments.AddRange(new[] { Tuple.Create(t0, t0.AddMinutes(10)), Tuple.Create(t0.AddMinutes(20), t0.AddMinutes(30)) });
                reserve.Fragments.AddRange(new[] { Tuple.Create(t0.AddMinutes(20), t0.AddMinutes(30)), Tuple.Create(t0.AddMinutes(40), t0.AddMinutes(50)) });
                ConnectAssistant(StartHost(server, services), services);

                // "getarchivefragments": the camera's server (main archive, then its preview archive) and its reserve server (reserved archive), each fragment once.
                services.SendRequest(BotServicesStandIn.AssistantHub, new { RequestId = Guid.NewGuid(), Type = "getarchivefragments", Login = "op", Password = "pw",
                    Parameters = new JObject { ["requestedDateTimeUtc"] = t0.AddMinutes(25), ["cameraId"] = Camera } });
                var answer = JObject.Parse((string)JObject.Parse((string)services.WaitForCall(BotServicesStandIn.AssistantHub, "PostServerResponseAsync", Wait).Arguments[0])["Response"]);
                Assert.Equal(200, (int)answer["Code"]);
                Assert.Equal(new[] { 0, 20, 40 }, answer["Payload"].Select(f => (int)(((DateTime)f["fromTimeUtc"]).ToUniversalTime() - t0).TotalMinutes).OrderBy(m => m));
                var asked = main.Requests.Concat(reserve.Requests).Cast<rp055::ServerCore.GetFragmentsRudeRequest>().ToList();
                Assert.Equal(new[] { 2, 1 }, new[] { main.Requests.Count, reserve.Requests.Count });
                Assert.Equal(new List<Gardalor.NewArchive.ArchiveTypes> { Gardalor.NewArchive.ArchiveTypes.Main, Gardalor.NewArchive.ArchiveTypes.Reserved, Gardalor.NewArchive.ArchiveTypes.FramesJpegMp4V1 }, asked.Select(r => r.ArchiveType).OrderBy(t => t).ToList());
                Assert.All(asked, r => Assert.True(r.ChannelId == Camera && r.QueryTimeUtc == t0.AddMinutes(25) && r.AuthInfo.UserName == "op"));
            }
        }

        [Fact]
        public void BotFramesAreReadFromTheServersSingleFrameApi()
        {
            using (var services = new BotServicesStandIn())
            using (var port = new ArchivePort())
            {
                services.AddAccount("company", "hash1");
                var server = CreateServer(Guid.NewGuid());
                server.Config.Servers[0].Port = port.Port;
                Assert.True(StartHost(server, services).GetServiceProvider().GetService<IBotService>().UpdateConfigAsync(server.Config).Wait(Wait));
                Assert.NotNull(services.WaitForCall(BotServicesStandIn.BotHub, "UpdateConfig", Wait));

                // "getrealtimeframe"/"getarchiveframe": the frame of the server's "mobile?oneframeonly" API (current, or archive at the time) goes to the bot.
                foreach (var type in new[] { "GetRealTimeFrame", "GetArchiveFrame" })
                {
                    var requestId = Guid.NewGuid();
                    services.SendRequest(BotServicesStandIn.BotHub, new { RequestId = requestId, Type = type, Parameters = new { ChannelId = Camera, FrameTime = new DateTime(2026, 12, 1, 10, 0, 0) } });
                    var frame = services.WaitForCall(BotServicesStandIn.BotHub, "PostFrame", Wait).Arguments[0];
                    Assert.Equal(requestId, (Guid)frame["RequestId"]);
                    using (var picture = new System.Drawing.Bitmap(new System.IO.MemoryStream((byte[])frame["Frame"])))
                        Assert.True(picture.Width > 0);
                }
                var asked = port.Requests.OfType<string>().ToList();
                Assert.Equal(2, asked.Count);
                Assert.All(asked, l => Assert.Contains("/mobile?oneframeonly=true&channelid=" + Camera, l));
                Assert.DoesNotContain("mode=archive", asked[0]);
                Assert.Contains("mode=archive", asked[1]);
            }
        }
    }
}
