extern alias sa001;
using System;
using System.IO;
using System.Linq;
using System.Text;
using BotServices;
using Xunit;

namespace Tests.SmartAssistantHandlers
{
    /// <summary>
    /// The built server (-instance 44) with 001's module; its config turns the bot on and its bot URL setting (file BotUrl
    /// beside the program) names the bot service stand-in.
    /// </summary>
    public class RunningServerBotTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(60);
        private static readonly Guid ShippedServerId = new Guid("6f0b7c2e-3a1d-4c5e-9b8a-0d2f4e6a8c10");

        [Fact]
        public void TheRunningServerOpensTheBotSessionWithItsHeadersAndAnswersTheBotsRequest()
        {
            using (var services = new BotServicesStandIn())
            {
                services.AddAccount("company", "hash1");
                var token = Guid.NewGuid();
                var bot = "<BotServiceSettings><SystemToken>" + token + "</SystemToken><CompanyAccount><UserName>company</UserName>"
                    + "<PasswordHash>hash1</PasswordHash></CompanyAccount></BotServiceSettings>";
                const string users = "<Users><User><Name>operator</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Operators</Name></Group><PassHash>secret</PassHash></User></Users>";
                var assistant = "<DebugParams><DebugSmartAssistantParams><WebServiceAddress>" + services.BaseUrl + "</WebServiceAddress></DebugSmartAssistantParams></DebugParams>";
                using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("</Config>", bot + "</Config>").Replace("<Users />", users), 44,
                    app => { File.WriteAllText(Path.Combine(app, "BotUrl"), services.BaseUrl); File.WriteAllText(Path.Combine(app, "DebugParams.xml"), assistant); }))
                {
                    // The config the server applies at start opens the session with its id, the system token and the account.
                    var client = services.WaitForClient(BotServicesStandIn.BotHub, Wait);
                    Assert.True(client != null, server.Log);
                    Assert.Equal(ShippedServerId.ToString(), client.Query["ServerId"]);
                    Assert.Equal(token.ToString(), client.Query["SystemToken"]);
                    Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("company:hash1")), client.Headers["authorization"]);
                    var update = services.WaitForCall(BotServicesStandIn.BotHub, "UpdateConfig", Wait);
                    Assert.True(update != null, server.Log);
                    Assert.Equal(ShippedServerId, (Guid)update.Arguments[0]["Config"]["Servers"][0]["Id"]);

                    // A request of the bot goes through the server and is answered with its state.
                    var requestId = Guid.NewGuid();
                    Assert.Equal(1, services.SendRequest(BotServicesStandIn.BotHub, new { RequestId = requestId, Type = "GetServerInfo", Parameters = new { } }));
                    var answer = services.WaitForCall(BotServicesStandIn.BotHub, "PostServerInfo", Wait);
                    Assert.True(answer != null, server.Log);
                    Assert.Equal(requestId, (Guid)answer.Arguments[0]["RequestId"]);
                    Assert.Equal(ShippedServerId, (Guid)answer.Arguments[0]["ServerId"]);
                    Assert.Equal(Gardalor.ServerStates.LicenseError, (Gardalor.ServerStates)(int)answer.Arguments[0]["ServerInfo"]["ServerState"]);
                    Assert.Equal(0, (int)answer.Arguments[0]["ChannelsInfo"]["TotalChannelsCount"]);

                    // The diagnostic request on the server's request port is answered from its config.
                    var diagnostic = server.Ask(new sa001::MessengerBotIntegration.SmartAssistant.RequestProcessors.ServerDiagnosticInfoRequest(
                        new Gardalor.ClientServer.ServerUrls("http://127.0.0.1:" + server.RequestPort)));
                    Assert.Equal(ShippedServerId, Assert.IsType<sa001::Gardalor.MessengerBotIntegration.DataTransferObject.ServerInfoResponse>(diagnostic.Single()).ServerId);

                    // A signed-in "connecttosmartassistant" opens the assistant link (its address from the server's
                    // settings file), which names the server and sends its configs.
                    Assert.Contains("200 OK", server.Http("/connecttosmartassistant?login=operator&password=secret&usertype=internal"));
                    var link = services.WaitForClient(BotServicesStandIn.AssistantHub, Wait);
                    Assert.True(link != null, server.Log);
                    Assert.Equal(ShippedServerId.ToString(), link.Query["ServerId"]);
                    Assert.True(services.WaitForCall(BotServicesStandIn.AssistantHub, "UpdateConfigsAsync", Wait) != null, server.Log);

                    // The assistant's request is answered for the server's user it names.
                    services.SendRequest(BotServicesStandIn.AssistantHub, new { RequestId = Guid.NewGuid(), Type = "GetUser", Parameters = new Newtonsoft.Json.Linq.JObject(), Login = "operator", Password = "secret" });
                    var user = services.WaitForCall(BotServicesStandIn.AssistantHub, "PostServerResponseAsync", Wait);
                    Assert.True(user != null, server.Log);
                    Assert.Equal("operator", (string)Newtonsoft.Json.Linq.JObject.Parse((string)Newtonsoft.Json.Linq.JObject.Parse((string)user.Arguments[0])["Response"])["Payload"]["Name"]);
                }
            }
        }

        [Fact]
        public void TheRunningServerSendsTheBotMonitoringEventsAsItsChannelConnectsAndDisconnects()
        {
            using (var services = new BotServicesStandIn())
            using (var camera = new IpCamera.StandInCamera(Tests.CameraKit.CameraKitHost.H264(), null, "admin", "secret") { FramesPerSecond = 10 })
            {
                services.AddAccount("company", "hash1");
                var bot = "<BotServiceSettings><SystemToken>" + Guid.NewGuid() + "</SystemToken><CompanyAccount><UserName>company</UserName>"
                    + "<PasswordHash>hash1</PasswordHash></CompanyAccount></BotServiceSettings>";
                var channel = Tests.CameraKit.CameraKitHost.RtspChannel(camera);
                channel.IsMotionDetectorEnabled = true;   // the channel's analysis takes its frames: its main stream opens
                var plugins = new[] { "024_MotionDetection.dll", "MotionDetector.dll", "libMotionDetector.so" };
                using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("</Config>", bot + "</Config>"), 73, app =>
                {
                    Tests.NetworkServer.RunningServer.WithPlugins(plugins, channel)(app);
                    File.WriteAllText(Path.Combine(app, "BotUrl"), services.BaseUrl);
                    var dataDirectory = AppServices.ServerPaths.DataDirectory;
                    try
                    {
                        // the channel runs on this server (its binding; the bot's config names each channel's server)
                        AppServices.ServerPaths.DataDirectory = app;
                        var config = new Gardalor.ConfigProviding.SingleServerConfigReader(Path.Combine(app, "Config", "SingleServerConfig.xml")).TryGetSingleServerConfig();
                        config.Config.ChannelsBindings[channel.Id] = new Gardalor.Config.ChannelBindings { ServerId = ShippedServerId };
                        new App.Client.ServerConfigReader().WriteConfig(config);
                    }
                    finally
                    {
                        AppServices.ServerPaths.DataDirectory = dataDirectory;
                    }
                }))
                {
                    // As the session opens the bot gets the channel's status; then each change of it.
                    var monitoring = services.WaitForCall(BotServicesStandIn.BotHub, "PostSystemEvent", Wait);
                    Assert.True(monitoring != null, server.Log);
                    Assert.Equal(channel.Id, (Guid)monitoring.Arguments[0]["EventSourceId"]);
                    Assert.Equal(channel.Name, (string)monitoring.Arguments[0]["EventSourceName"]);
                    // The camera connects: the server tells the bot its channel is not broken.
                    var connected = false;
                    for (var i = 0; i < 30 && !connected; i++)
                    {
                        System.Threading.Thread.Sleep(1000);
                        services.SendRequest(BotServicesStandIn.BotHub, new { RequestId = Guid.NewGuid(), Type = "GetServerInfo", Parameters = new { } });
                        connected = (int?)services.WaitForCall(BotServicesStandIn.BotHub, "PostServerInfo", Wait)?.Arguments[0]["ChannelsInfo"]["BrokenChannelsCount"] == 0;
                    }
                    Assert.True(connected, server.Log);
                    // A frame of the running channel is read from the server's "mobile?oneframeonly" API at the port the
                    // config names for this server (the test server listens on another, its -port): the bot gets the empty frame reply.
                    var frameRequest = Guid.NewGuid();
                    services.SendRequest(BotServicesStandIn.BotHub, new { RequestId = frameRequest, Type = "GetRealTimeFrame", Parameters = new { ChannelId = channel.Id } });
                    var frame = services.WaitForCall(BotServicesStandIn.BotHub, "PostFrame", Wait);
                    Assert.True(frame != null, server.Log);
                    Assert.Equal(frameRequest, (Guid)frame.Arguments[0]["RequestId"]);
                    Assert.True(frame.Arguments[0]["Frame"] == null || frame.Arguments[0]["Frame"].Type == Newtonsoft.Json.Linq.JTokenType.Null, frame.Arguments[0].ToString() + server.Log);
                    while (services.WaitForCall(BotServicesStandIn.BotHub, "PostSystemEvent", TimeSpan.FromSeconds(2)) != null)
                    {
                    }
                    // The camera goes away: its frames stop and the bot gets the channel's status change.
                    camera.Dispose();
                    monitoring = services.WaitForCall(BotServicesStandIn.BotHub, "PostSystemEvent", TimeSpan.FromSeconds(30));
                    Assert.True(monitoring != null, server.Log);
                    Assert.Equal(channel.Id, (Guid)monitoring.Arguments[0]["EventSourceId"]);
                }
            }
        }
    }
}
