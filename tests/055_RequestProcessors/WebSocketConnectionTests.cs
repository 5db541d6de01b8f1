extern alias rp055;
using System;
using System.Text;
using Xunit;
using sc = rp055::ServerCore;
using ws = rp055::Gardalor.ClientServer.WebSockets;
using dto = rp055::Gardalor.Network.WebSockets.Dto;

namespace Tests.RequestProcessors
{
    [Collection("Licensing")]
    public class WebSocketConnectionTests
    {
        private const string Users = "<Users><User><Name>op</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name></Group><PassHash>pw</PassHash></User></Users>";

        /// <summary>Starts the link and waits for it to connect (a first try refused while the web API starts is retried by the link).</summary>
        private static void Start(rp055::RequestProcessors.WebSocketConnection link, Tests.NetworkServer.RunningServer server)
        {
            link.StartAsync().Wait();
            for (var i = 0; i < 400 && !link.GetIsConnected(); i++)
                System.Threading.Thread.Sleep(100);
            Assert.True(link.GetIsConnected(), server.Log);
        }

        /// <summary>
        /// The server's own client link (WebSocketConnection) to the running server's web API (-instance 195): it connects to
        /// /webapi/ws from the server's HTTP address, Authorize with the config's user succeeds, and its commands get their answers
        /// by request id (keep-alive, a client connection asked from the user group's limit).
        /// </summary>
        [Fact]
        public void TheServersWebSocketLinkAuthorisesAndGetsItsCommandsAnswered()
        {
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", Users), 195))
            using (var connection = new rp055::RequestProcessors.WebSocketConnection(
                new rp055::RequestProcessors.ConnectionSettings(new Gardalor.ClientServer.ServerUrls("http://127.0.0.1:" + server.WebApiPort), Gardalor.AuthInfo.CreateFromStrings("op", "pw")),
                new sc.AgentSettings()))
            {
                Start(connection, server);
                var authorize = new dto.AuthorizeCommand { RequestId = Guid.NewGuid(), CommandType = ws.CommandType.Authorize,
                    AuthorizeCommandParameters = new dto.AuthorizeParameters { AuthInfo = Gardalor.AuthInfo.CreateFromStrings("op", "pw"), ClientId = Guid.NewGuid() } };
                var signedIn = connection.SendCommandAsync(authorize).Result;
                Assert.Equal(authorize.RequestId, signedIn.GetRequestId());
                Assert.Equal(ws.MessageCode.Success, signedIn.GetMessageCode());

                var keepAlive = new dto.KeepAliveCommand { RequestId = Guid.NewGuid(), CommandType = ws.CommandType.KeepAlive };
                var alive = connection.SendCommandAsync(keepAlive).Result;
                Assert.Equal(keepAlive.RequestId, alive.GetRequestId());
                Assert.Equal(ws.MessageCode.Success, alive.GetMessageCode());
            }
        }

        private class ConfigReader : Gardalor.Config.ICommonConfigReader
        {
            public Gardalor.Config.CommonConfig Config;
            public Gardalor.Config.CommonConfig GetCommonConfig() => Config;
        }

        /// <summary>
        /// Remote analytics of the main version (CameraAnalyticsProvider, the IChannelSettingsStore registered without cloud mode) on the
        /// running server (-instance 196) as a channel's video analytics server: the link goes to the server the channel's bindings name,
        /// signed in with the config's owner; its event subscription reaches that server, whose config storage refuses it for the
        /// licence ("License error"; with a key the events would come), so the provider keeps trying until cancelled.
        /// </summary>
        [Fact]
        public void TheAnalyticsProviderSubscribesTheChannelsAnalyticsServerOverItsLink()
        {
            var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            var port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", Users)
                .Replace("<ServerNetworkInfo>", "<ServerNetworkInfo><Ip>127.0.0.1</Ip>").Replace("<Port>8080</Port>", "<Port>" + port + "</Port>"), 196, null, port))
            {
                // the analytics server's entry names the running server's web API port (its /webapi/ws)
                var analytics = new Gardalor.Config.SecServer { Id = Guid.NewGuid(), VideoAnalyticsServer = true };
                analytics.ServerNetworkInfo.Ip = "127.0.0.1";
                analytics.ServerNetworkInfo.Port = server.WebApiPort;
                var channel = new Gardalor.Config.SecChannel { Id = Guid.NewGuid(), Name = "analysed" };
                var config = new Gardalor.Config.CommonConfig { SuperUser = "op", SuperPass = "pw" };
                config.Servers.Add(analytics);
                config.ChannelsBindings[channel.Id] = new Gardalor.Config.ChannelBindings { VideoAnalyticsServerId = analytics.Id };
                var reader = new ConfigReader { Config = config };
                rp055::RequestProcessors.IChannelSettingsStore store = new rp055::RequestProcessors.CameraAnalyticsProvider(reader, new sc.CloudServerClient(reader), new sc.AgentSettings());

                using (var link = store.LoadChannelSettingsAsync(channel).Result)
                {
                    Assert.Equal("ws://127.0.0.1:" + server.WebApiPort + "/webapi/ws", link.GetServerUrls().LocalUrl);
                    Start(link, server);
                    Assert.Equal(ws.MessageCode.Success, link.SendCommandAsync(rp055::RequestProcessors.CommandFactory.CreateAuthorizeCommand("op", "pw")).Result.GetMessageCode());
                    store.SaveChannelSettingsAsync(link, channel, new System.Threading.CancellationTokenSource(5000).Token).Wait();
                    Assert.True(server.WaitForLog("Error processing a command: SubscribeEvents" + Environment.NewLine + "Gardalor.GardalorException: License error", 30), server.Log);
                }
            }
        }
    }
}
