using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ServerCore
{
    /// <summary>
    /// A WebSocket client connection to another service (Basic authorization and extra headers on the
    /// handshake): binary and text messages out, each received message raised whole, and the close
    /// reported once. maxMessageSize 0 means no limit.
    /// </summary>
    public class SocketClient : IDisposable
    {
        private readonly Uri url;
        private readonly string userName;
        private readonly string password;
        private readonly Dictionary<string, string> headers;
        private readonly uint maxMessageSize;
        private ClientWebSocket socket;
        private CancellationTokenSource receiving;

        public SocketClient(string url, string userName, string password, Dictionary<string, string> headers, uint maxMessageSize)
        {
            this.url = new Uri(url);
            this.userName = userName;
            this.password = password;
            this.headers = headers ?? new Dictionary<string, string>();
            this.maxMessageSize = maxMessageSize;
        }

        public event Action<byte[]> MessageReceived;
        public event Action<WebSocketCloseStatusExtension> Closed;

        public async Task StartAsync()
        {
            socket = new ClientWebSocket();
            if (!string.IsNullOrEmpty(userName))
                socket.Options.SetRequestHeader("Authorization",
                    "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password)));
            foreach (var header in headers)
                socket.Options.SetRequestHeader(header.Key, header.Value);
            await socket.ConnectAsync(url, CancellationToken.None).ConfigureAwait(false);
            receiving = new CancellationTokenSource();
            var token = receiving.Token;
            var _ = Task.Run(() => ReceiveLoopAsync(socket, token));
        }

        public Task SendAsync(byte[] data) =>
            socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Binary, true, CancellationToken.None);

        public Task SendAsync(string text) =>
            socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None);

        public async Task StopAsync()
        {
            receiving?.Cancel();
            if (socket != null && socket.State == WebSocketState.Open)
                await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).ConfigureAwait(false);
        }

        private async Task ReceiveLoopAsync(ClientWebSocket ws, CancellationToken token)
        {
            var buffer = new byte[64 * 1024];
            var status = WebSocketCloseStatusExtension.NormalClosure;
            try
            {
                while (!token.IsCancellationRequested && ws.State == WebSocketState.Open)
                {
                    using (var message = new MemoryStream())
                    {
                        WebSocketReceiveResult result;
                        do
                        {
                            result = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), token).ConfigureAwait(false);
                            if (result.MessageType == WebSocketMessageType.Close)
                            {
                                status = (WebSocketCloseStatusExtension)(int)(result.CloseStatus ?? WebSocketCloseStatus.NormalClosure);
                                return;
                            }
                            message.Write(buffer, 0, result.Count);
                            if (maxMessageSize > 0 && message.Length > maxMessageSize)
                            {
                                status = WebSocketCloseStatusExtension.MessageTooBig;
                                return;
                            }
                        } while (!result.EndOfMessage);
                        MessageReceived?.Invoke(message.ToArray());
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (WebSocketException)
            {
                status = WebSocketCloseStatusExtension.INTERNAL_SERVER_ERROR_1011;
            }
            finally
            {
                if (!token.IsCancellationRequested)
                    Closed?.Invoke(status);
            }
        }

        public void Dispose()
        {
            receiving?.Cancel();
            socket?.Dispose();
        }
    }
}
