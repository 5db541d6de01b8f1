/*
 * Accepts a WebSocket connection, reads whole messages from it in a loop and passes them to
 * overridable handlers, alongside small helpers for connection settings, client identification and
 * sequential task queuing. AcceptSocketAsync stores the request context and hands
 * RunWebSocketAsync to it; that method binds the connection, calls OnOpenedAsync, then uses
 * ReceiveMessageAsync to gather fragments into one reusable buffer until a close frame,
 * cancellation or error ends the loop. One CancellationTokenSource is shared by the receive loop
 * and every send method, so CloseAsync or the end of the loop cancels the token the sends use.
 * ConnectionSettings derives WebSocket endpoints from HTTP URLs, ClientFactory reads client
 * identity from headers, and ThrottledTaskQueue chains queued work with an optional cap on pending
 * items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Util;
using Logging;
using RequestProcessors;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// Holds the HTTP URLs, the WebSocket URLs derived from them, and credentials; only the
    /// extra-headers dictionary can change after construction.
    /// </summary>
    public class ConnectionSettings : IEquatable<ConnectionSettings>
    {
        private readonly ServerUrls _webSocketUrls;
        private readonly ServerUrls _serverUrls;
        private readonly string _userName;
        private readonly string _password;
        private readonly Dictionary<string, string> _extraHeaders = new Dictionary<string, string>();

        public ConnectionSettings(ServerUrls httpServerUrls, AuthInfo authInfo)
        {
            // Validation runs before any field is set, so a null or empty URL set or a null
            // AuthInfo leaves no half-built instance.
            if (ServerUrlsExtensions.IsUrlsNullOrEmpty(httpServerUrls))
                throw new ArgumentNullException(nameof(httpServerUrls));
            if (authInfo == null)
                throw new ArgumentNullException(nameof(authInfo));

            _serverUrls = httpServerUrls;
            // WebSocket URLs are computed once here rather than on each call to GetWebSocketUrls.
            _webSocketUrls = BuildWebSocketUrls(httpServerUrls);
            _userName = authInfo.UserName;
            _password = authInfo.Password;
        }

        public ServerUrls GetWebSocketUrls()
        {
            return _webSocketUrls;
        }

        public ServerUrls GetServerUrls()
        {
            return _serverUrls;
        }

        public string GetUserName()
        {
            return _userName;
        }

        public string GetPassword()
        {
            return _password;
        }

        /// <summary>
        /// Returns the live dictionary, so headers that callers add show up on this instance.
        /// </summary>
        public Dictionary<string, string> GetExtraHeaders()
        {
            return _extraHeaders;
        }

        /// <summary>
        /// Equality compares only the derived WebSocket URLs, user name and password; the HTTP URLs
        /// and extra headers play no part.
        /// </summary>
        public bool Equals(ConnectionSettings other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            return GetWebSocketUrls() == other.GetWebSocketUrls()
                && GetUserName() == other.GetUserName()
                && GetPassword() == other.GetPassword();
        }

        /// <summary>
        /// The local URL is always converted; the external one only when present. For example, an
        /// empty ExternalUrl yields a ServerUrls holding just the local WebSocket URL. In both
        /// cases /webapi/ws is appended to what UrlHelper.GetWebSocketUrl returns.
        /// </summary>
        private ServerUrls BuildWebSocketUrls(ServerUrls httpServerUrls)
        {
            string localUrl = UrlHelper.GetWebSocketUrl(httpServerUrls.LocalUrl) + "/webapi/ws";
            if (string.IsNullOrEmpty(httpServerUrls.ExternalUrl))
                return new ServerUrls(localUrl);

            string externalUrl = UrlHelper.GetWebSocketUrl(httpServerUrls.ExternalUrl) + "/webapi/ws";
            return new ServerUrls(localUrl, externalUrl);
        }
    }
}

namespace Gardalor.Network.WebSockets
{
    /// <summary>
    /// The WebSocketController base class. 
    /// Manages message send/receive and executes lifecycle event handlers.
    /// </summary>
    public abstract class WebSocketController : IWebSocketController
    {
        #region ==================== FIELDS ====================

        /// <summary>
        /// Shared by the receive loop and all sends; cancelling it stops both.
        /// </summary>
        private readonly CancellationTokenSource _cancellationTokenSource;
        private readonly Logger _logger = LoggerFactory.GetLogger("WebSocketController");

        /// <summary>
        /// Assigned only in RunWebSocketAsync, so the send and close methods need that method to
        /// have started first.
        /// </summary>
        private IWebSocketConnection _webSocket;

        #endregion

        #region ==================== PROPERTIES ====================

        /// <summary>
        /// The request context.
        /// </summary>
        protected IMetadataProvider Context { get; set; }

        /// <summary>
        /// Gets a max message size in bytes.
        /// </summary>
        public int MaxMessageSize { get; }

        /// <summary>
        /// Controller logger.
        /// </summary>
        protected Logger Logger => _logger;

        #endregion

        #region ==================== CONSTRUCTOR ====================

        /// <summary>
        /// WebSocketController's constructor.
        /// </summary>
        protected WebSocketController()
        {
            _cancellationTokenSource = new CancellationTokenSource();

            // The setting is in megabytes and becomes bytes, e.g. 4 gives 4 * 1024 * 1024 =
            // 4194304; it also sets the receive buffer size.
            MaxMessageSize = DebugParams.Instance.DebugServerParams.MaxWebSocketMessageSizeMb * 1024 * 1024;
        }

        #endregion

        #region ==================== PUBLIC METHODS ====================

        /// <summary>
        /// Cancels the token first so the receive loop and any pending sends stop, then closes with
        /// CancellationToken.None so the close itself is not cancelled by that token.
        /// </summary>
        public Task CloseAsync(WebSocketCloseStatus status, string reason)
        {
            _cancellationTokenSource.Cancel();
            return _webSocket.CloseAsync(status, reason, CancellationToken.None);
        }

        public Task SendBinaryAsync(byte[] buffer, bool isEndOfMessage)
        {
            return SendBinaryAsync(new ArraySegment<byte>(buffer), isEndOfMessage);
        }

        /// <summary>
        /// A TaskCanceledException from the send is swallowed here, so a send cut short by
        /// cancellation completes quietly; the text and typed send methods let it propagate.
        /// </summary>
        public async Task SendBinaryAsync(ArraySegment<byte> buffer, bool isEndOfMessage)
        {
            try
            {
                await _webSocket.SendFragmentAsync(buffer, isEndOfMessage, _cancellationTokenSource.Token);
            }
            catch (TaskCanceledException) { }
        }

        public Task SendTextAsync(byte[] buffer, bool isEndOfMessage)
        {
            return SendTextAsync(new ArraySegment<byte>(buffer), isEndOfMessage);
        }

        public Task SendTextAsync(ArraySegment<byte> buffer, bool isEndOfMessage)
        {
            return _webSocket.SendCompleteAsync(buffer, isEndOfMessage, _cancellationTokenSource.Token);
        }

        public Task SendAsync(ArraySegment<byte> buffer, bool isEndOfMessage, WebSocketMessageType type)
        {
            return _webSocket.SendWithTypeAsync(buffer, type, isEndOfMessage, _cancellationTokenSource.Token);
        }

        #endregion

        #region ==================== INTERNAL METHODS ====================

        /// <summary>
        /// [INTERNAL]
        /// </summary>
        public async Task AcceptSocketAsync(IMetadataProvider context)
        {
            // Context is set before processing starts, so handlers can read it from OnOpenedAsync
            // onwards.
            Context = context;
            await context.ProcessItemsAsync(RunWebSocketAsync);
        }

        #endregion

        #region ==================== VIRTUAL METHODS ====================

        protected virtual Task OnOpenedAsync()
        {
            return Task.CompletedTask;
        }

        protected virtual Task OnMessageReceivedAsync(byte[] message, WebSocketMessageType type)
        {
            return Task.CompletedTask;
        }

        protected virtual Task OnClosedAsync(WebSocketCloseStatus? closeStatus, string closeStatusDescription)
        {
            return Task.CompletedTask;
        }

        protected virtual Task OnReceivedErrorAsync(Exception error)
        {
            return Task.CompletedTask;
        }

        #endregion

        #region ==================== PRIVATE METHODS ====================

        /// <summary>
        /// The close status passed to CloseAsync is always NormalClosure; the status reported to
        /// OnClosedAsync comes from the socket.
        /// </summary>
        private async Task RunWebSocketAsync(IWebSocketConnection webSocket)
        {
            _webSocket = webSocket;
            var closeStatus = WebSocketCloseStatus.NormalClosure;
            // An exception from OnOpenedAsync is only logged; the receive loop still starts.
            try
            {
                await OnOpenedAsync();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error in ONOPENEDASYNC handler.");
            }

            // One buffer is reused for every message, so each message's bytes must be copied
            // before the next receive.
            byte[] buffer = new byte[MaxMessageSize];
            ReceivedMessage response = null;
            do
            {
                try
                {
                    response = await ReceiveMessageAsync(_webSocket, buffer, _cancellationTokenSource.Token);
                    // Zero-length messages are not delivered; ToArray copies the bytes out of the
                    // shared buffer before the next receive overwrites them.
                    if (response.GetData().Count > 0)
                    {
                        var message = response.GetData().ToArray();
                        await OnMessageReceivedAsync(message, response.GetMessageType());
                    }
                }
                catch (TaskCanceledException)
                {
                    break;
                }
                catch (OperationCanceledException ex)
                {
                    // Cancellation this controller asked for ends the loop silently; cancellation
                    // from elsewhere is reported through OnReceivedErrorAsync first.
                    if (_cancellationTokenSource.IsCancellationRequested)
                        break;
                    await OnReceivedErrorAsync(ex);
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                catch (WebSocketClosedException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    // Errors matching the listed remote-close codes skip OnReceivedErrorAsync but
                    // are still logged; every exit path from this catch ends the loop.
                    if (IsFatalSocketException(ex))
                        await OnReceivedErrorAsync(ex);
                    Logger.Error(ex, "Error in a web socket processing cycle.");
                    break;
                }
            } while (response.GetMessageType() != WebSocketMessageType.Close);

            // Cancelling after the loop stops any sends still using the shared token.
            if (!_cancellationTokenSource.IsCancellationRequested)
                _cancellationTokenSource.Cancel();

            // Failures while closing are ignored so OnClosedAsync still runs.
            try
            {
                await _webSocket.CloseAsync(closeStatus, string.Empty, CancellationToken.None);
            }
            catch { }

            try
            {
                await OnClosedAsync(_webSocket.CloseStatus, _webSocket.CloseStatusDescription);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error in ONOPENEDASYNC handler.");
            }
        }

        /// <summary>
        /// Keeps receiving into the unused tail of the buffer until EndOfMessage, so a fragmented
        /// message ends up contiguous from offset 0.
        /// </summary>
        private async Task<ReceivedMessage> ReceiveMessageAsync(IWebSocketConnection webSocket, byte[] buffer, CancellationToken cancellationToken)
        {
            WebSocketReceiveResult result;
            int dataLength = 0;
            do
            {
                var receiveBuffer = new ArraySegment<byte>(buffer, dataLength, buffer.Length - dataLength);
                result = await webSocket.ReceiveAsync(receiveBuffer, cancellationToken);
                dataLength += result.Count;
                // Example: with a 10-byte buffer, a 6-byte fragment then a 4-byte fragment fills
                // it; if EndOfMessage is still false the message cannot fit and the call throws,
                // while a true flag returns all 10 bytes.
                if (dataLength == buffer.Length && !result.EndOfMessage)
                {
                    throw new InternalBufferOverflowException(string.Format(
                        "The Buffer is to small to get the Websocket Message: {0} bytes", MaxMessageSize));
                }
            }
            while (!result.EndOfMessage);

            return new ReceivedMessage(
                new ArraySegment<byte>(buffer, 0, dataLength),
                result.MessageType);
        }

        /// <summary>
        /// Returns false only for a COMException whose code is one of the three constants; any
        /// other exception counts as fatal.
        /// </summary>
        private static bool IsFatalSocketException(Exception ex)
        {
            if (ex is COMException comEx)
            {
                unchecked
                {
                    const uint CONNECTION_CLOSED_BY_REMOTE_HOST1 = 0x80070026;
                    const uint CONNECTION_CLOSED_BY_REMOTE_HOST2 = 0x800703E3;
                    const uint CONNECTION_CLOSED_BY_REMOTE_HOST3 = 0x800704CD;

                    // ErrorCode is a signed int, so the unchecked cast lets negative values map to
                    // the matching uint without overflow.
                    var code = (uint)comEx.ErrorCode;
                    switch (code)
                    {
                        case CONNECTION_CLOSED_BY_REMOTE_HOST1:
                        case CONNECTION_CLOSED_BY_REMOTE_HOST2:
                        case CONNECTION_CLOSED_BY_REMOTE_HOST3:
                            return false;
                    }
                }
            }

            return true;
        }

        #endregion
    }
}


#region ==================== OTHER ====================

namespace RequestProcessors
{
    /// <summary>
    /// Pairs a message type with a segment that points into the caller's buffer rather than a copy
    /// of it.
    /// </summary>
    public class ReceivedMessage
    {
        private readonly WebSocketMessageType _messageType;
        private readonly ArraySegment<byte> _data;

        public ReceivedMessage(ArraySegment<byte> _buffer, WebSocketMessageType _type)
        {
            _data = _buffer;
            _messageType = _type;
        }

        public WebSocketMessageType GetMessageType()
        {
            return _messageType;
        }

        public ArraySegment<byte> GetData()
        {
            return _data;
        }
    }
}

namespace RequestProcessors
{
    public static class ClientFactory
    {
        /// <summary>
        /// Client identity comes entirely from headers; a missing ClientId header gives Guid.Empty.
        /// </summary>
        public static ClientConnectionRequest CreateClient(System.Net.IPEndPoint endPoint, int connectionId, IReadOnlyDictionary<string, string> headers)
        {
            Guid clientId = GetClientId(headers);
            ClientType clientType = GetClientType(headers);

            return new ClientConnectionRequest(endPoint, connectionId, clientId, clientType, Guid.Empty);
        }

        private static Guid GetClientId(IReadOnlyDictionary<string, string> headers)
        {
            Guid id = Guid.Empty;
            if (headers.TryGetValue("ClientId", out string str))
            {
                // TryParse sets id to Guid.Empty on failure, so a malformed header acts like a
                // missing one.
                Guid.TryParse(str, out id);
            }

            return id;
        }

        private static ClientType GetClientType(IReadOnlyDictionary<string, string> headers)
        {
            ClientType type = ClientType.SentryEye;
            if (headers.TryGetValue("ClientType", out string str))
            {
                // SentryEye applies only when the header is absent; a header that does not parse
                // leaves default(ClientType), the value zero, and numeric strings also parse.
                Enum.TryParse(str, out type);
            }

            return type;
        }
    }
}

namespace RequestProcessors
{
    /// <summary>
    /// Bundles the arguments of a single send with public, mutable fields.
    /// </summary>
    public class OutgoingMessage
    {
        public ArraySegment<byte> Buffer;
        public bool EndOfMessage;
        public WebSocketMessageType MessageType;
        public CancellationToken CancellationToken;

        public OutgoingMessage(ArraySegment<byte> buffer, bool isEndOfMessage, WebSocketMessageType type, CancellationToken token)
        {
            Buffer = buffer;
            EndOfMessage = isEndOfMessage;
            MessageType = type;
            CancellationToken = token;
        }
    }
}


namespace RequestProcessors
{
    /// <summary>
    /// Each Enqueue chains its work after the previous tail task and tracks how many items have
    /// been accepted but not yet finished.
    /// </summary>
    public sealed class ThrottledTaskQueue
    {
        /// <summary>
        /// Starts the chain from an already completed task, so the first item has nothing to wait
        /// on.
        /// </summary>
        public ThrottledTaskQueue() : this(TaskHelper.Completed())
        {
        }

        private readonly object _lock = new object();
        public ThrottledTaskQueue(Task initTask)
        {
            _previousTask = initTask;
        }

        public int GetPendingCount()
        {
            return _pendingCount;
        }

        public int? GetLimit()
        {
            return _limit;
        }

        public void SetLimit(int? limit)
        {
            _limit = limit;
        }

        /// <summary>
        /// The lock keeps the count check and the tail update atomic, so two callers cannot chain
        /// onto the same previous task.
        /// </summary>
        public Task Enqueue<TItem>(Func<TItem, Task> enqueueFunction, TItem item)
        {
            lock (_lock)
            {
                Interlocked.Increment(ref _pendingCount);
                {
                    var limit = GetLimit();
                    // Example: with a limit of 2 and two items pending, a third call raises the
                    // count to 3, sees 3 > 2, restores 2 and returns null instead of a task.
                    if (limit != null && GetPendingCount() > limit)
                    {
                        Interlocked.Decrement(ref _pendingCount);
                        return null;
                    }
                }

                // The returned task becomes the new tail, so the next Enqueue is chained after it.
                var task = TaskHelper.Then<Func<TItem, Task>, TItem>(_previousTask, RunAndRelease, enqueueFunction, item);
                _previousTask = task;
                return task;
            }
        }

        private Task RunAndRelease<TItem>(Func<TItem, Task> enqueueFunction, TItem item)
        {
            // The pending count drops when the function's task finishes, whatever its outcome; the
            // queue is passed as state to the callback, which casts it back to decrement the
            // count.
            return TaskHelper.Finally(
                enqueueFunction.Invoke(item),
                queue =>
                {
                    Interlocked.Decrement(ref ((ThrottledTaskQueue) queue)._pendingCount);
                }, this);
        }

        private Task _previousTask;
        private int _pendingCount;
        /// <summary>
        /// Null means no cap on pending items.
        /// </summary>
        private int? _limit;
    }
}
#endregion
