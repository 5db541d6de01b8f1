extern alias rp055;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Network;
using Gardalor.NetworkServer;
using Xunit;

namespace Tests.NetworkServer
{
    [rp055::Gardalor.Network.WebSockets.WebSocketRoute("/echo")]
    class EchoController : rp055::Gardalor.Network.WebSockets.WebSocketController
    {
        protected override async Task OnMessageReceivedAsync(byte[] message, WebSocketMessageType type)
        {
            await SendTextAsync(Encoding.UTF8.GetBytes((Context.IsOnline ? "ok:" : "no:") + Context.ProviderInfo.HostName + ":" + Encoding.UTF8.GetString(message)), true);
            await CloseAsync(WebSocketCloseStatus.NormalClosure, "done");
        }
    }

    class Resolver : IWebApiDependencyResolver, IWebSocketControllerResolver
    {
        public IEnumerable<Type> GetImplementations(Type serviceType) => new[] { typeof(EchoController) };
        public object GetWebSocketControllerType(Type controllerType) => Activator.CreateInstance(controllerType);
    }

    class Ports : IPortRegistry
    {
        public int Client, WebApi;
        public void SetPortClient(int port) => Client = port;
        public void SetPortKestrelWebApiServer(int port) => WebApi = port;
        public bool CheckConnection(IReadOnlyDictionary<string, string> parameters) =>
            parameters.TryGetValue("token", out var t) && t == "secret";
    }

    class Factory : IRequestProcessorsFactory
    {
        public IReadOnlyList<Type> GetRequestProcessorTypes() =>
            new[] { typeof(EchoRequestProcessor), typeof(LicensedRequestProcessor), typeof(SignedRequestProcessor), typeof(rp055::RequestProcessors.CrossDomainRequestProcessor) };
    }

    public class NetworkServerTests
    {
        [Fact]
        public async Task Start_OpensTcpServerAndWebApi_ControllerAnswersOnItsRoute()
        {
            var ports = new Ports();
            var service = new NetworkServerService(null, new Resolver(), ports, null);
            Assert.Throws<GardalorException>(() => service.Start(new ServerStartOptions(Guid.NewGuid())));

            service.SetRequestProcessorsFactory(new Factory());
            service.Start(new ServerStartOptions(Guid.NewGuid()));
            try
            {
                Assert.InRange(ports.Client, 8100, 8999);
                Assert.InRange(ports.WebApi, 8100, 8999);
                Assert.NotEqual(ports.Client, ports.WebApi);
                // the server's client port is taken when given; while another program holds it, the first free one of the range
                var secondPorts = new Ports();
                var second = new NetworkServerService(null, new Resolver(), secondPorts, null);
                second.SetRequestProcessorsFactory(new Factory());
                second.Start(new ServerStartOptions(Guid.NewGuid(), ports.Client));
                second.Stop();
                Assert.InRange(secondPorts.Client, 8100, 8999);
                Assert.NotEqual(ports.Client, secondPorts.Client);

                using (var client = new ClientWebSocket())
                {
                    client.Options.SetRequestHeader("X-Forwarded-For", "10.1.2.3:5000, 127.0.0.1");   // the client behind a proxy
                    await client.ConnectAsync(new Uri($"ws://127.0.0.1:{ports.WebApi}/webapi/echo?token=secret"), CancellationToken.None);
                    await client.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes("hi")), WebSocketMessageType.Text, true, CancellationToken.None);
                    var buffer = new byte[256];
                    var result = await client.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    Assert.Equal("ok:10.1.2.3:5000:hi", Encoding.UTF8.GetString(buffer, 0, result.Count));
                }

                using (var tcp = new System.Net.Sockets.TcpClient("127.0.0.1", ports.WebApi))
                {
                    var stream = tcp.GetStream();
                    var request = Encoding.ASCII.GetBytes("GET /webapi/echo HTTP/1.1\r\nHost: localhost\r\nConnection: close\r\n\r\n");
                    await stream.WriteAsync(request, 0, request.Length);
                    var reply = await new System.IO.StreamReader(stream).ReadToEndAsync();
                    Assert.StartsWith("HTTP/1.1 400", reply);
                    Assert.Contains("Websocket request is not valid", reply);
                }

                // only secure connections allowed (as the server's config asks): the plain request server closes new connections
                service.SetOnlySecureConnectionsAllowed(true);
                using (var tcp = new System.Net.Sockets.TcpClient("127.0.0.1", ports.Client))
                {
                    tcp.ReceiveTimeout = 5000;
                    Assert.Equal(0, tcp.GetStream().Read(new byte[1], 0, 1));
                }
            }
            finally
            {
                service.Stop();
            }
        }

        class RecordingSocket : WebSocket
        {
            private int _inside;
            public int MaxInside;
            public readonly List<string> Sent = new List<string>();

            public override async Task SendAsync(ArraySegment<byte> buffer, WebSocketMessageType messageType, bool endOfMessage, CancellationToken cancellationToken)
            {
                MaxInside = Math.Max(MaxInside, Interlocked.Increment(ref _inside));
                await Task.Delay(20);
                lock (Sent) Sent.Add(Encoding.UTF8.GetString(buffer.Array, buffer.Offset, buffer.Count));
                Interlocked.Decrement(ref _inside);
            }

            public override WebSocketCloseStatus? CloseStatus => null;
            public override string CloseStatusDescription => null;
            public override WebSocketState State => WebSocketState.Open;
            public override string SubProtocol => null;
            public override void Abort() { }
            public override Task CloseAsync(WebSocketCloseStatus closeStatus, string statusDescription, CancellationToken cancellationToken) => Task.CompletedTask;
            public override Task CloseOutputAsync(WebSocketCloseStatus closeStatus, string statusDescription, CancellationToken cancellationToken) => Task.CompletedTask;
            public override void Dispose() { }
            public override Task<WebSocketReceiveResult> ReceiveAsync(ArraySegment<byte> buffer, CancellationToken cancellationToken) => throw new NotSupportedException();
        }

        [Fact]
        public async Task ConcurrentSends_GoOutOneAtATimeInOrder()
        {
            var socket = new RecordingSocket();
            var connection = new WebSocketConnection(socket);
            var sends = Enumerable.Range(0, 5)
                .Select(i => connection.SendCompleteAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes("m" + i)), true, CancellationToken.None))
                .ToArray();
            await Task.WhenAll(sends);
            Assert.Equal(1, socket.MaxInside);
            Assert.Equal(new[] { "m0", "m1", "m2", "m3", "m4" }, socket.Sent);
        }
    }
}
