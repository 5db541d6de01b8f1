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
            return Receive(client, m => m.GetMessageCode() != ws.MessageCode.VideoFrame);
        }

        /// <summary>Reads the connection's messages (each one whole) until one the test waits for; the others (frames) are passed.</summary>
        private static sc.CommandResponse Receive(ClientWebSocket client, Func<sc.CommandResponse, bool> wanted)
        {
            var timeout = new CancellationTokenSource(20000).Token;
            while (true)
            {
                var message = new System.IO.MemoryStream();
                var buffer = new byte[65536];
                WebSocketReceiveResult result;
                do
                {
                    result = client.ReceiveAsync(new ArraySegment<byte>(buffer), timeout).Result;
                    message.Write(buffer, 0, result.Count);
                } while (!result.EndOfMessage);
                Assert.Equal(WebSocketMessageType.Binary, result.MessageType);
                var response = rp055::RequestProcessors.MessageSerializer.Deserialize(message.ToArray());
                if (wanted(response))
                    return response;
            }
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
        /// Media over the client protocol on the running server (-instance 177), its config holding a channel of the
        /// stand-in camera and a gateway port: StartMediaStream of that channel reaches the gateway, whose frames request the
        /// keyless server refuses "License error"; GetStreamsStatistics (the gateway's, licensed) answers an error; the received report answers the connection's load, StopMediaStreams names the stopped stream.
        /// </summary>
        [Fact]
        public void AClientStartsAChannelsMediaStreamAndStopsIt()
        {
            using (var camera = new IpCamera.StandInCamera(Tests.CameraKit.CameraKitHost.H264("320x240"), null, "admin", "secret"))
            {
                var channel = Tests.CameraKit.CameraKitHost.RtspChannel(camera);
                var withPlugins = Tests.NetworkServer.RunningServer.WithPlugins(new string[0], channel);
                Func<int> freePort = () => { var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0); l.Start(); var p = ((System.Net.IPEndPoint)l.LocalEndpoint).Port; l.Stop(); return p; };
                int serverPort = freePort(), gatewayPort = freePort();
                // The gateway (036, started by the server on its settings' port) serves /video and /streamsstatistics;
                // it reaches the server on the port the config names.
                Action<string> prepare = app =>
                {
                    withPlugins(app);
                    var written = System.IO.Path.Combine(app, "Config", "SingleServerConfig.xml");
                    System.IO.File.WriteAllText(written, System.IO.File.ReadAllText(written).Replace("<Users />", Users.Replace("</Name></Group>", "</Name><CanGetTranscodedVideoFromMobileServer>true</CanGetTranscodedVideoFromMobileServer></Group>")).Replace("<Port>8080</Port>", "<Port>" + serverPort + "</Port>"));
                    var settings = Gardalor.Config.ServerSettings.GetDefaultServerSettings(2);
                    settings.IsPortOpeningEnable = false;
                    settings.GatewaySettings.Port = gatewayPort;
                    using (var file = System.IO.File.Create(System.IO.Path.Combine(app, "Config", "ServerSettings.xml")))
                        new System.Xml.Serialization.XmlSerializer(typeof(Gardalor.Config.ServerSettings)).Serialize(file, settings);
                };
                using (var server = new Tests.NetworkServer.RunningServer(instance: 177, prepareApp: prepare, port: serverPort))
                using (var client = new ClientWebSocket())
                {
                    client.ConnectAsync(new Uri("ws://127.0.0.1:" + server.WebApiPort + "/webapi/ws"), CancellationToken.None).Wait();
                    Assert.Equal(ws.MessageCode.Success, Ask(client, Command(0, Guid.NewGuid(), ",\"parameters\":{\"credentials\":{\"UserName\":\"op\",\"Password\":\"pw\"}}")).GetMessageCode());

                    var stream = Guid.NewGuid();
                    client.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(Command(1, stream, ",\"parameters\":{\"cameraId\":\"" + channel.Id + "\",\"displayParameters\":{\"fps\":5,\"width\":320,\"height\":240},\"videoStreamParameters\":{\"streamFormat\":\"Raw\"}}"))), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
                    // The stream's reader asks the server's /video, forwarded to the gateway, which opens the channel and asks
                    // the server for its frames: without a licence key the server refuses them (with one they come as VideoFrame).
                    Assert.True(server.WaitForLog("Channel " + channel.Id + ": the server refused its frames: License error", 30), server.Log);
                    // The statistics are the gateway's /streamsstatistics, licensed there too: refused, the command answers an error.
                    Assert.Equal(ws.MessageCode.Error, Ask(client, Command(13, Guid.NewGuid(), ",\"parameters\":{\"camerasIds\":[\"" + channel.Id + "\"]}")).GetMessageCode());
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
            sc.ServerCoreAccessor.SetCore(Answers.Of<sc.IServerCore>(m => null));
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
                var waiting = new CancellationTokenSource();
                Assert.False(source.GetSessionAsync(waiting.Token).Wait(1000));
                waiting.Cancel();
                source.Dispose();
            }
            finally
            {
                sc.ServerCoreAccessor.SetCore(null);
                running.Dispose();
            }
        }
    }
}
