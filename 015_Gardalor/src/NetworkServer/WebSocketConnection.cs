/*
 * Adapts a WebSocket to IWebSocketConnection. Every send is wrapped in an OutgoingMessage and
 * passed through a ThrottledTaskQueue, which calls SendAsyncInternal to write to the socket.
 * Receive, close and close status go straight to the underlying socket without the queue. The task
 * a send returns is the one the queue hands back.
 */
using RequestProcessors;
using System;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace Gardalor.NetworkServer
{
    class WebSocketConnection : IWebSocketConnection
    {
        private readonly WebSocket _webSocket;
        private readonly ThrottledTaskQueue _messageQueue;

        public WebSocketConnection(WebSocket webSocket)
        {
            _webSocket = webSocket;
            _messageQueue = new ThrottledTaskQueue();
        }

        public WebSocketCloseStatus? CloseStatus => _webSocket.CloseStatus;

        public string CloseStatusDescription => _webSocket.CloseStatusDescription;

        /// <summary>
        /// Sends a Binary frame; v is passed through as the end-of-message flag.
        /// </summary>
        public Task SendFragmentAsync(System.ArraySegment<byte> buffer, bool v, CancellationToken cancellationToken)
        {
            return SendWithTypeAsync(buffer, WebSocketMessageType.Binary, v, cancellationToken);
        }

        /// <summary>
        /// Sends a Text frame; v is passed through as the end-of-message flag.
        /// </summary>
        public Task SendCompleteAsync(System.ArraySegment<byte> buffer, bool v, CancellationToken cancellationToken)
        {
            return SendWithTypeAsync(buffer, WebSocketMessageType.Text, v, cancellationToken);
        }

        public Task SendWithTypeAsync(System.ArraySegment<byte> buffer, WebSocketMessageType messageType,
            bool endOfMessage, System.Threading.CancellationToken cancellationToken)
        {
            // The ArraySegment wraps the caller's array without copying it, so the bytes are read
            // from that array when SendAsyncInternal runs.
            var message = new OutgoingMessage(buffer, endOfMessage, messageType, cancellationToken);
            return _messageQueue.Enqueue(SendAsyncInternal, message);
        }

        public async Task<WebSocketReceiveResult> ReceiveAsync(ArraySegment<byte> buffer, CancellationToken cancellationToken)
        {
            // Receives are not queued, so they can run alongside queued sends.
            return await _webSocket.ReceiveAsync(buffer, cancellationToken);
        }

        public Task CloseAsync(WebSocketCloseStatus code, string description, CancellationToken cancellationToken)
        {
            return _webSocket.CloseAsync(code, description, cancellationToken);
        }

        private async Task SendAsyncInternal(OutgoingMessage message)
        {
            await _webSocket.SendAsync(message.Buffer, message.MessageType, message.EndOfMessage, message.CancellationToken);
        }
    }
}
