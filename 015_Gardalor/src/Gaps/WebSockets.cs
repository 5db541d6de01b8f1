using System;
using System.Collections.Generic;
using System.Net;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

// WebSocket contracts 015 uses. 055_RequestProcessors has larger look-alikes that do not compile;
// these are 015's own, with the members 015 and its controllers call.
namespace Gardalor.Network.WebSockets
{
    interface IWebSocketController
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    class WebSocketRouteAttribute : Attribute
    {
        private readonly string _route;

        public WebSocketRouteAttribute(string route)
        {
            _route = route;
        }

        public string GetRoute()
        {
            return _route;
        }
    }

    interface IWebSocketConnection
    {
        WebSocketCloseStatus? GetCloseStatus();
        string GetCloseStatusDescription();
        Task SendBinaryAsync(ArraySegment<byte> buffer, bool endOfMessage, CancellationToken cancellationToken);
        Task SendTextAsync(ArraySegment<byte> buffer, bool endOfMessage, CancellationToken cancellationToken);
        Task SendMessageAsync(ArraySegment<byte> buffer, WebSocketMessageType messageType, bool endOfMessage, CancellationToken cancellationToken);
        Task<WebSocketReceiveResult> ReceiveAsync(ArraySegment<byte> buffer, CancellationToken cancellationToken);
        Task CloseAsync(WebSocketCloseStatus code, string description, CancellationToken cancellationToken);
    }

    interface IWebSocketSessionHandler
    {
        bool IsAuthorized();
        IReadOnlyDictionary<string, string> GetHeaders();
        ClientRequestInfo GetClientInfo();
        Task HandleWebSocketAsync(Func<IWebSocketConnection, Task> controllerAction);
    }

    /// <summary>
    /// Controller base: a session hands its connection to RunAsync.
    /// </summary>
    abstract class WebSocketController : IWebSocketController
    {
        protected IWebSocketSessionHandler Context { get; private set; }

        public Task AcceptSocketAsync(IWebSocketSessionHandler context)
        {
            Context = context;
            return context.HandleWebSocketAsync(RunAsync);
        }

        protected abstract Task RunAsync(IWebSocketConnection connection);
    }

    class ClientRequestInfo
    {
        public ClientRequestInfo(IPEndPoint remoteEndPoint, int requestId, IReadOnlyDictionary<string, string> headers)
        {
            RemoteEndPoint = remoteEndPoint;
            RequestId = requestId;
            Headers = headers;
        }

        public IPEndPoint RemoteEndPoint { get; }
        public int RequestId { get; }
        public IReadOnlyDictionary<string, string> Headers { get; }
    }

    static class ClientInfoFactory
    {
        public static ClientRequestInfo Create(IPEndPoint remoteEndPoint, int requestId, IReadOnlyDictionary<string, string> headers)
        {
            return new ClientRequestInfo(remoteEndPoint, requestId, headers);
        }
    }

    class WebSocketMessage
    {
        public WebSocketMessage(ArraySegment<byte> buffer, bool endOfMessage, WebSocketMessageType messageType, CancellationToken cancellationToken)
        {
            Buffer = buffer;
            EndOfMessage = endOfMessage;
            MessageType = messageType;
            CancellationToken = cancellationToken;
        }

        public ArraySegment<byte> Buffer { get; }
        public bool EndOfMessage { get; }
        public WebSocketMessageType MessageType { get; }
        public CancellationToken CancellationToken { get; }
    }

    /// <summary>
    /// Runs queued sends one at a time, in the order they were queued.
    /// </summary>
    class MessageQueue
    {
        private readonly SemaphoreSlim _gate = new SemaphoreSlim(1, 1);

        public async Task EnqueueAsync<TMessage>(Func<TMessage, Task> send, TMessage message)
        {
            await _gate.WaitAsync();
            try
            {
                await send(message);
            }
            finally
            {
                _gate.Release();
            }
        }
    }
}
