using Gardalor.Network.WebSockets;
using System;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace Gardalor.NetworkServer
{
    class WebSocketConnection : IWebSocketConnection
    {
        private readonly WebSocket _webSocket;
        private readonly MessageQueue _messageQueue;

        public WebSocketConnection(WebSocket webSocket)
        {
            _webSocket = webSocket;
            _messageQueue = new MessageQueue();
        }

        public WebSocketCloseStatus? GetCloseStatus()
        {
            return _webSocket.CloseStatus;
        }

        public string GetCloseStatusDescription()
        {
            return _webSocket.CloseStatusDescription;
        }

        public Task SendBinaryAsync(System.ArraySegment<byte> buffer, bool v, CancellationToken cancellationToken)
        {
            return SendMessageAsync(buffer, WebSocketMessageType.Binary, v, cancellationToken);
        }

        public Task SendTextAsync(System.ArraySegment<byte> buffer, bool v, CancellationToken cancellationToken)
        {
            return SendMessageAsync(buffer, WebSocketMessageType.Text, v, cancellationToken);
        }

        public Task SendMessageAsync(System.ArraySegment<byte> buffer, WebSocketMessageType messageType,
            bool endOfMessage, System.Threading.CancellationToken cancellationToken)
        {
            var message = new WebSocketMessage(buffer, endOfMessage, messageType, cancellationToken);
            return _messageQueue.EnqueueAsync(SendAsyncInternal, message);
        }

        public async Task<WebSocketReceiveResult> ReceiveAsync(ArraySegment<byte> buffer, CancellationToken cancellationToken)
        {
            return await _webSocket.ReceiveAsync(buffer, cancellationToken);
        }

        public Task CloseAsync(WebSocketCloseStatus code, string description, CancellationToken cancellationToken)
        {
            return _webSocket.CloseAsync(code, description, cancellationToken);
        }

        private async Task SendAsyncInternal(WebSocketMessage message)
        {
            await _webSocket.SendAsync(message.Buffer, message.MessageType, message.EndOfMessage, message.CancellationToken);
        }
    }
}
