using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BioStar.Rest.Models
{
    /// <summary>
    /// Biostar 2 WebSocket session
    /// </summary>
    public class WebSocketSession : IDisposable
    {
        /// <summary>
        /// Wraps one connected ClientWebSocket; the session owns it and closes and disposes it in
        /// Dispose.
        /// </summary>
        private readonly ClientWebSocket _ws;
        /// <summary>
        /// Reused for every receive, so ReceiveAsync must not run twice at once on one session;
        /// 1048576 bytes is the most one frame read can return.
        /// </summary>
        private readonly byte[] buffer = new byte[1048576];
        private readonly string _token;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ws"></param>
        /// <param name="token"></param>
        private WebSocketSession(ClientWebSocket ws, string token)
        {
            _token = token;
            _ws = ws;
        }

        /// <summary>
        /// Retrieve session key
        /// </summary>
        public string SessionKey => _token;

        /// <summary>
        /// Connect Biostar 2 WebSocket session at server address
        /// </summary>
        /// <param name="address"></param>
        /// <param name="tls"></param>
        /// <param name="ct"></param>
        /// <param name="Token"></param>
        /// <returns>WebSocketSession</returns>
        public async static Task<WebSocketSession> ConnectAsync(string address, bool tls, CancellationToken ct, string Token)
        {
            var url = new Uri((tls ? "wss" : "ws") + $"://{address}/wsapi");
            var ws = new ClientWebSocket();
            await ws.ConnectAsync(url, ct);
            return new WebSocketSession(ws, Token);
        }

        /// <summary>
        /// Send message
        /// </summary>
        /// <param name="signal"></param>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task SendAsync(string signal, CancellationToken ct)
        {
            var request = Encoding.UTF8.GetBytes(signal);
            var ArrBufferRequest = new ArraySegment<byte>(request);
            // Sends the whole string as one final text frame, so the server sees exactly one
            // message per call.
            await _ws.SendAsync(ArrBufferRequest, WebSocketMessageType.Text, true, ct);
        }

        /// <summary>
        /// Raised after the session has been disposed.
        /// </summary>
        public event EventHandler Disposed;

        /// <summary>
        /// Receive message
        /// </summary>
        /// <param name="ct"></param>
        /// <returns></returns>
        public async Task<string> ReceiveAsync(CancellationToken ct)
        {
            var bufferArray = new ArraySegment<byte>(this.buffer);
            var textResult = new StringBuilder();

            while (true)
            {
                var receiveResult = await _ws.ReceiveAsync(bufferArray, ct);
                // Each frame is decoded alone, so a multi-byte UTF-8 character split across two
                // frames decodes as replacement characters.
                var partialResult = Encoding.UTF8.GetString(bufferArray.Array, bufferArray.Offset, receiveResult.Count);
                textResult.Append(partialResult);

                // A close frame is checked after its bytes are appended, but those bytes are
                // discarded because the exception is thrown.
                if (_ws.CloseStatus.HasValue)
                    throw new WebSocketClosedException(_ws.CloseStatus.Value);

                // Keeps reading until the final frame, so a reply larger than the buffer is still
                // returned whole.
                if (receiveResult.EndOfMessage)
                {
                    return textResult.ToString();
                }
            }
        }

        /// <summary>
        /// Dispose WebSocket session
        /// </summary>
        public void Dispose()
        {
            // Blocks until the close handshake ends; the listeners are told only after the socket
            // is disposed. A socket aborted by a cancelled receive has no handshake left to do.
            try
            {
                if (_ws.State == WebSocketState.Open || _ws.State == WebSocketState.CloseReceived)
                    _ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "Normal", CancellationToken.None).Wait();
            }
            finally
            {
                _ws.Dispose();
                OnDisposed();
            }
        }

        protected virtual void OnDisposed()
        {
            Disposed?.Invoke(this, EventArgs.Empty);
        }

    }

    internal class WebSocketClosedException : Exception
    {
        public WebSocketClosedException(WebSocketCloseStatus closeStatus) : 
            base($"Websocket connection closed with status: {closeStatus}")
        {
        }
    }
}
