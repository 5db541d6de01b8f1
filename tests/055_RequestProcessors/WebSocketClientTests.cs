extern alias rp055;
using System;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using Xunit;
using sc = rp055::ServerCore;
using ws = rp055::Gardalor.ClientServer.WebSockets;

namespace Tests.RequestProcessors
{
    [Collection("Licensing")]
    public class WebSocketClientTests
    {
        private const string Users = "<Users><User><Name>op</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name></Group><PassHash>pw</PassHash></User></Users>";

        private static sc.CommandResponse Ask(ClientWebSocket client, string json)
        {
            client.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(json)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
            var buffer = new byte[65536];
            var result = client.ReceiveAsync(new ArraySegment<byte>(buffer), new CancellationTokenSource(20000).Token).Result;
            Assert.Equal(WebSocketMessageType.Binary, result.MessageType);
            return rp055::RequestProcessors.MessageSerializer.Deserialize(new ArraySegment<byte>(buffer, 0, result.Count).ToArray());
        }

        private static string Command(int type, Guid id, string rest) => "{\"requestId\":\"" + id + "\",\"commandType\":" + type + rest + "}";

        /// <summary>
        /// The running server's web API (-instance 147) serves the client protocol at /webapi/ws: a command before
        /// Authorize and a wrong password are refused, Authorize with the config's user succeeds, keep-alive is
        /// answered with an empty success, and TryAddClientConnection answers from the user group's connection limit.
        /// </summary>
        [Fact]
        public void AClientAuthorisesKeepsAliveAndAsksForAConnectionOverTheWebApi()
        {
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", Users), 147))
            using (var client = new ClientWebSocket())
            {
                client.ConnectAsync(new Uri("ws://127.0.0.1:" + server.WebApiPort + "/webapi/ws"), CancellationToken.None).Wait();
                var early = Ask(client, Command(3, Guid.NewGuid(), ""));
                Assert.Equal(ws.MessageCode.Error, early.GetMessageCode());
                Assert.Contains("Access forbidden.", Encoding.UTF8.GetString(early.GetPayload()));
                var wrong = Ask(client, Command(0, Guid.NewGuid(), ",\"parameters\":{\"credentials\":{\"UserName\":\"op\",\"Password\":\"x\"}}"));
                Assert.Equal(ws.MessageCode.Error, wrong.GetMessageCode());

                var authorize = Guid.NewGuid();
                var signedIn = Ask(client, Command(0, authorize, ",\"parameters\":{\"credentials\":{\"UserName\":\"op\",\"Password\":\"pw\"},\"clientId\":\"" + Guid.NewGuid() + "\"}"));
                Assert.Equal(authorize, signedIn.GetRequestId());
                Assert.Equal(ws.MessageCode.Success, signedIn.GetMessageCode());
                var keepAlive = Guid.NewGuid();
                var alive = Ask(client, Command(3, keepAlive, ""));
                Assert.Equal(keepAlive, alive.GetRequestId());
                Assert.Equal(ws.CommandType.KeepAlive, alive.GetCommandType());
                Assert.Equal(ws.MessageCode.Success, alive.GetMessageCode());

                // A group allowing one client connection per user: the first client is added (again when it asks
                // again), a second one is not.
                Func<Guid, string> tryAdd = clientId => Encoding.UTF8.GetString(Ask(client, Command(9, Guid.NewGuid(),
                    ",\"ServerId\":\"" + Guid.NewGuid() + "\",\"ClientId\":\"" + clientId + "\",\"User\":{\"Name\":\"op\",\"Group\":{\"LimitOfClientConnectionsPerUser\":1}}")).GetPayload());
                var first = Guid.NewGuid();
                Assert.Equal("{\"IsAddedClientConnection\":true}", tryAdd(first));
                Assert.Equal("{\"IsAddedClientConnection\":false}", tryAdd(Guid.NewGuid()));
                Assert.Equal("{\"IsAddedClientConnection\":true}", tryAdd(first));
            }
        }

        /// <summary>
        /// Media over the client protocol on the running server (-instance 171), its config holding a channel of the
        /// stand-in camera: StartMediaStream of that channel is taken (no error answer; its frames are still open, GAPS.md), the received
        /// report answers the connection's load, StopMediaStreams names the stopped stream.
        /// </summary>
        [Fact]
        public void AClientStartsAChannelsMediaStreamAndStopsIt()
        {
            using (var camera = new IpCamera.StandInCamera(Tests.CameraKit.CameraKitHost.H264("320x240"), null, "admin", "secret"))
            {
                var channel = Tests.CameraKit.CameraKitHost.RtspChannel(camera);
                using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", Users), 171,
                    Tests.NetworkServer.RunningServer.WithPlugins(new string[0], channel)))
                using (var client = new ClientWebSocket())
                {
                    client.ConnectAsync(new Uri("ws://127.0.0.1:" + server.WebApiPort + "/webapi/ws"), CancellationToken.None).Wait();
                    Assert.Equal(ws.MessageCode.Success, Ask(client, Command(0, Guid.NewGuid(), ",\"parameters\":{\"credentials\":{\"UserName\":\"op\",\"Password\":\"pw\"}}")).GetMessageCode());

                    var stream = Guid.NewGuid();
                    client.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(Command(1, stream, ",\"parameters\":{\"cameraId\":\"" + channel.Id + "\",\"displayParameters\":{\"fps\":5,\"width\":320,\"height\":240},\"videoStreamParameters\":{\"streamFormat\":\"Raw\"}}"))), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
                    var report = Ask(client, Command(4, Guid.NewGuid(), ",\"parameters\":{\"kilobytesReceived\":1}"));
                    Assert.Equal(ws.CommandType.ReceivedMessagesReport, report.GetCommandType());
                    var stop = Ask(client, Command(2, Guid.NewGuid(), ",\"parameters\":{\"requestIdsToStop\":[\"" + stream + "\"]}"));
                    Assert.Contains(stream.ToString(), Encoding.UTF8.GetString(stop.GetPayload()));
                }
            }
        }
    }
}
