/*
 * Wraps a WebSocket: close status and description, three send forms, receive and close, all
 * asynchronous over byte array segments with cancellation tokens.
 */
using System;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace RequestProcessors
{
    public interface IWebSocketConnection {
        /// <summary>
        /// The status is nullable, so readers must handle the case with no value.
        /// </summary>
        WebSocketCloseStatus? CloseStatus { get; }
        string CloseStatusDescription { get; }
        Task SendFragmentAsync(ArraySegment<byte> buffer, bool endOfMessage, CancellationToken cancellationToken);
        Task SendCompleteAsync(ArraySegment<byte> buffer, bool endOfMessage, CancellationToken cancellationToken);
        /// <summary>
        /// Of the three senders, only this one takes an explicit message type.
        /// </summary>
        Task SendWithTypeAsync(ArraySegment<byte> buffer, System.Net.WebSockets.WebSocketMessageType messageType, bool endOfMessage, CancellationToken cancellationToken);
        Task<WebSocketReceiveResult> ReceiveAsync(ArraySegment<byte> buffer, CancellationToken cancellationToken);
        Task CloseAsync(WebSocketCloseStatus closeStatus, string statusDescription, CancellationToken cancellationToken);
    }
}
