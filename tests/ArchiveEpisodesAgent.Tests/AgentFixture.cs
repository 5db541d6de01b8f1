using System;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using AgentCore;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Hosting;

namespace Tests.EpisodesAgent
{
    /// <summary>
    /// The agent host as its Program builds it (port from appsettings.json), and the archive hub
    /// stand-in on a free loopback port.
    /// </summary>
    public sealed class AgentFixture : IDisposable
    {
        public const string Credentials = "agent:secret";
        public readonly Uri HubUrl;
        public readonly Uri AgentUrl = new Uri("ws://127.0.0.1:5077/webapi/ws");
        private readonly WebApplication _hub;
        private readonly IHost _agent;

        public AgentFixture()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            HubUrl = new Uri($"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}");
            listener.Stop();
            _hub = ArchiveHubStandIn.ArchiveHubServer.Create(HubUrl.ToString().TrimEnd('/'), Credentials);
            _hub.StartAsync().GetAwaiter().GetResult();

            var program = typeof(ArchiveEpisodesAgent.Startup).Assembly.GetType("ArchiveEpisodesAgent.Program");
            var createHostBuilder = program.GetMethod("CreateHostBuilder", BindingFlags.NonPublic | BindingFlags.Static);
            _agent = ((IHostBuilder)createHostBuilder.Invoke(null, new object[] { new string[0] })).Build();
            _agent.StartAsync().GetAwaiter().GetResult();
        }

        public async Task<ClientWebSocket> ConnectAsync(bool withLtaUrl = true)
        {
            var socket = new ClientWebSocket();
            if (withLtaUrl)
                socket.Options.SetRequestHeader("LtaUrl", HubUrl.ToString());
            socket.Options.SetRequestHeader("Authorization", "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(Credentials)));
            await socket.ConnectAsync(AgentUrl, CancellationToken.None);
            return socket;
        }

        public static Task SendCommandAsync(ClientWebSocket socket, object command) =>
            socket.SendAsync(Encoding.UTF8.GetBytes(JsonSerializer.Serialize(command)), WebSocketMessageType.Text, true, CancellationToken.None);

        /// <summary>Next whole message; null once the agent closes the socket.</summary>
        public static async Task<byte[]> ReceiveAsync(ClientWebSocket socket)
        {
            var buffer = new byte[1 << 20];
            var count = 0;
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
            while (true)
            {
                var result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer, count, buffer.Length - count), timeout.Token);
                if (result.MessageType == WebSocketMessageType.Close)
                    return null;
                count += result.Count;
                if (result.EndOfMessage)
                    return buffer.AsSpan(0, count).ToArray();
            }
        }

        public static async Task<CommandEnvelope> ReceiveEnvelopeAsync(ClientWebSocket socket) =>
            MessageFrameCodec.Decode(await ReceiveAsync(socket));

        public void Dispose()
        {
            _agent.StopAsync().GetAwaiter().GetResult();
            _agent.Dispose();
            _hub.StopAsync().GetAwaiter().GetResult();
        }
    }
}
