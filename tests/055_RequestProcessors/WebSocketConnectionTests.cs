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
                connection.StartAsync().Wait();
                Assert.True(connection.GetIsConnected());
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
    }
}
