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

        /// <summary>
        /// Events over the client protocol on the running server (-instance 180): SubscribeEvents reads the user's config from the
        /// config's (first) server, its config storage, whose CommonConfigRequest needs the licence: without a key the storage refuses
        /// it ("License error") and the subscription is answered with an error.
        /// </summary>
        [Fact]
        public void AClientsEventSubscriptionIsRefusedForTheConfigStoragesLicence()
        {
            var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            var port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // the config's server at the server's address and port (the shipped config names none)
            using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", Users)
                .Replace("<ServerNetworkInfo>", "<ServerNetworkInfo><Ip>127.0.0.1</Ip>").Replace("<Port>8080</Port>", "<Port>" + port + "</Port>"), 180, null, port))
            using (var client = new ClientWebSocket())
            {
                client.ConnectAsync(new Uri("ws://127.0.0.1:" + server.WebApiPort + "/webapi/ws"), CancellationToken.None).Wait();
                Assert.Equal(ws.MessageCode.Success, Ask(client, Command(0, Guid.NewGuid(), ",\"parameters\":{\"credentials\":{\"UserName\":\"op\",\"Password\":\"pw\"}}")).GetMessageCode());
                var subscribed = Ask(client, Command(5, Guid.NewGuid(), ",\"parameters\":{\"cameraId\":\"" + Guid.NewGuid() + "\",\"eventFormat\":\"Raw\"}"));
                Assert.Equal(ws.MessageCode.Error, subscribed.GetMessageCode());
                Assert.Contains("Error processing a command: SubscribeEvents" + Environment.NewLine + "Gardalor.GardalorException: License error", server.Log);
            }
        }

        /// <summary>
        /// Behind that check, in process: a connection's event source (RealTimeChannelManager) subscribes a query to a running
        /// channel (raw format: the local channel's queue), the channel's event comes out of it and the dispatcher
        /// (EventResponseDesigner) makes it an Event message of the query; unsubscribed, the channel's events reach it no more.
        /// </summary>
        [Fact]
        public void AChannelsEventsReachASubscriptionAsEventMessagesUntilItIsUnsubscribed()
        {
            var channelId = Guid.NewGuid();
            var running = new Gardalor.RealTimeFrameProviding.RealTimeCameraChannel(false, true);
            sc.AddressEncoder.SetCore(Answers.Of<sc.IServerCore>(m => null));
            try
            {
                var source = new rp055::RequestProcessors.RealTimeChannelManager(
                    Answers.Of<Gardalor.RealTimeFrameProviding.IRtChannelsProvider>(m => m == "GetRealTimeCameraChannel" ? running : null), new sc.ApiClientFactory());
                var query = Guid.NewGuid();
                Assert.True(source.CanViewArchive(query, channelId, new Gardalor.AuthInfo { UserName = "op", Password = "pw" }, false));
                var visualisation = Gardalor.RealTimeFrameProviding.CoreEvent.CreateChannelEvent(channelId, new global::CrowdCounter.Common.CrowdCountVisEvent("zones"),
                    new Gardalor.RealTimeFrameProviding.SystemInitiator(Gardalor.SystemInitiatorTypes.Server));
                running.DeliverEvent(visualisation);
                var item = source.GetSessionAsync(new CancellationTokenSource(5000).Token).Result;
                Assert.Same(visualisation, item.Event);
                Assert.True(new rp055::RequestProcessors.EventResponseDesigner(new rp055::RequestProcessors.WebSocketResponseFactory())
                    .TryDispatchEvent(item.ChannelId, ws.CommandType.Event, item.Event, rp055::Gardalor.Network.WebSockets.Dto.EventFormat.Raw, out var message));
                Assert.Equal(query, message.GetRequestId());
                Assert.Contains("CrowdCountVisEvent", Encoding.UTF8.GetString(message.GetPayload()));

                Assert.True(source.IsAuthorized(query));
                running.DeliverEvent(visualisation);
                Assert.False(source.GetSessionAsync(CancellationToken.None).Wait(1000));
                source.Dispose();
            }
            finally
            {
                sc.AddressEncoder.SetCore(null);
                running.Dispose();
            }
        }
    }
}
