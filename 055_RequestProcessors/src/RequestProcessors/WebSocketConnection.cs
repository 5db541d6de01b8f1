/*
 * Keeps one websocket client connection to a server: it connects to a local URL and falls back to
 * an external URL, sends raw bytes or JSON commands, and reconnects with growing delays after the
 * socket closes. StartAsync, StopAsync and the reconnect loop are serialized by one semaphore, and
 * sends by another. Incoming messages are routed in OnSocketMessage: messages with the frame
 * header go to FrameReceived, replies matching a pending request id complete that command's task,
 * and the rest go to MessageReceived. While connected, a 30-second timer sends keep-alive
 * commands. Dispose turns off reconnecting and releases the socket, timer and semaphores.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Gardalor.ClientServer;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Network.WebSockets;
using Gardalor.Network.WebSockets.Dto;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util.TaskUtility;
using Logging;
using Newtonsoft.Json;
using ServerCore;
using Timer = System.Timers.Timer;

namespace RequestProcessors
{
    public class WebSocketConnection : IDisposable
    {
        private readonly ConnectionSettings _settings;
        private readonly AgentSettings _agentSettings;
        private SocketClient _socket;

        /// <summary>
        /// Pending command replies keyed by request id: an entry is added before a command is sent
        /// and removed when its reply arrives or its wait times out.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, TaskCompletionSource<CommandResponse>> _taskCompletionSources =
            new ConcurrentDictionary<Guid, TaskCompletionSource<CommandResponse>>();

        private readonly Logger _logger = LoggerFactory.GetLogger("WebSocketConnection");

        /// <summary>
        /// Serializes StartAsync, StopAsync and each reconnect attempt, so a reconnect cannot
        /// interleave with a manual start or stop.
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlimStart = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Lets one send at a time reach the socket, for both byte and text sends.
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlimSend = new SemaphoreSlim(1, 1);

        /// <summary>
        /// 30000 ms keep-alive interval; the Elapsed handler is attached on connect and detached on
        /// disconnect.
        /// </summary>
        private readonly Timer _timer = new Timer(30000);

        /// <summary>
        /// A flag indicating whether the websocket is automatically
        /// reconnected after it was closed
        /// </summary>
        private bool _tryToRestartOnWebSocketClosedUnexpectedly = true;

        /// <summary>
        /// Reconnect delay in milliseconds; it is doubled before each attempt, capped at 120000 and
        /// reset to 5000 after a successful reconnect, so the waits run 10000, 20000, 40000, 80000,
        /// then 120000.
        /// </summary>
        private int _waitMs = 5000;

        public WebSocketConnection(ConnectionSettings settings, AgentSettings agentSettings)
        {
            _settings = settings;
            _agentSettings = agentSettings;
        }

        public event Action Connected;
        public event Action Disconnected;
        public event Action Stopped;
        public event Action<CommandResponse> MessageReceived;
        public event Action<Guid, RawFrameWrapper> FrameReceived;
        public event Action ReconnectFailed;

        /// <summary>
        /// A flag indicating that we are currently trying to stop the websocket to
        /// dispose it.
        /// </summary>
        private bool _disposing;

        private bool _isConnected;

        public bool GetIsConnected()
        {
            return _isConnected;
        }

        private void SetIsConnected(bool b)
        {
            _isConnected = b;
        }

        public ServerUrls GetServerUrls()
        {
            return _settings.GetWebSocketUrls();
        }

        /// <summary>
        /// A second call returns at once; clearing the restart flag makes a pending reconnect loop
        /// return after its current delay.
        /// </summary>
        public void Dispose()
        {
            if (_disposing)
                return;

            _disposing = true;
            _tryToRestartOnWebSocketClosedUnexpectedly = false;

            if (_socket != null)
                DisposeSocket();

            _agentSettings.UrlChanged -= OnUrlChanged;

            // Remove some event that we kwon are not going to be used after dispose
            ReconnectFailed = null;
            Disconnected = null;
            _semaphoreSlimSend.Dispose();
            _timer.Dispose();
            _semaphoreSlimStart.Dispose();
        }

        /// <summary>
        /// Any failure is logged and passed to OnSocketClosed with status 1011, so the reconnect
        /// loop takes over instead of the caller receiving the exception.
        /// </summary>
        public async Task StartAsync()
        {
            try
            {
                try
                {
                    await _semaphoreSlimStart.WaitAsync();
                    // Re-enables automatic reconnects that StopAsync or Dispose turned off.
                    _tryToRestartOnWebSocketClosedUnexpectedly = true;

                    await ConnectAsync();
                }
                finally
                {
                    _semaphoreSlimStart.Release();
                }
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, "Error trying to start a web socket connection. " +
                                            $"Url = {_settings.GetWebSocketUrls()}");
                OnSocketClosed(WebSocketCloseStatusExtension.INTERNAL_SERVER_ERROR_1011);
            }
        }

        public async Task StopAsync()
        {
            try
            {
                await _semaphoreSlimStart.WaitAsync();
                // Cleared before disconnecting, so a Closed event raised during the stop makes
                // OnSocketClosed return after its delay instead of reconnecting.
                _tryToRestartOnWebSocketClosedUnexpectedly = false;

                await DisconnectAsync();
            }
            finally
            {
                _semaphoreSlimStart.Release();
            }
        }

        public async Task StopAndNotifyAsync()
        {
            await StopAsync();
            // Stopped is raised only after the stop has completed.
            Stopped?.Invoke();
        }

        public async Task SendAsync(byte[] data)
        {
            if (!GetIsConnected())
            {
                throw new WebSocketClosedException();
            }

            try
            {
                await _semaphoreSlimSend.WaitAsync();
                await _socket.SendAsync(data);
            }
            finally
            {
                _semaphoreSlimSend.Release();
            }
        }

        /// <summary>
        /// An InvalidOperationException from the send path becomes WebSocketClosedException; a
        /// missing reply surfaces as WebSocketRequestTimedOutException.
        /// </summary>
        public async Task<CommandResponse> SendCommandAsync(BaseClientCommand c)
        {
            if (!GetIsConnected())
            {
                throw new WebSocketClosedException();
            }

            try
            {
                return await SendCommandWithTimeoutAsync(c);
            }
            catch (InvalidOperationException)
            {
                throw new WebSocketClosedException();
            }
        }

        #region Connect/Disconnect

        /// <summary>
        /// The server URL, not the websocket URL, decides whether to go straight to the external
        /// address; a WebSocketException on the local URL falls back to the external one when it is
        /// set, and is rethrown otherwise.
        /// </summary>
        private async Task ConnectAsync()
        {
            try
            {
                var url = _settings.GetServerUrls().LocalUrl;
                var webSocketUrl = _settings.GetWebSocketUrls().LocalUrl;
                if (_agentSettings.ShouldUseExternalUrl(url))
                {
                    await ConnectExternalAsync();
                    return;
                }

                await ConnectToUrlAsync(webSocketUrl);
            }
            catch (WebSocketException webSocketException)
            {
                if (string.IsNullOrEmpty(_settings.GetWebSocketUrls().ExternalUrl))
                    throw;

                _logger.LogError(webSocketException,
                    $"Error trying to start a web socket connection via local apers. " +
                    $"We try on external.URLS =. {_settings.GetWebSocketUrls()}");
                await ConnectExternalAsync();
            }
        }

        private async Task ConnectExternalAsync()
        {
            var externalUrl = _settings.GetWebSocketUrls().ExternalUrl;
            // With no external URL this returns without connecting and without throwing.
            if (string.IsNullOrEmpty(externalUrl))
                return;

            await ConnectToUrlAsync(externalUrl);
            // Unsubscribing first keeps repeated external connects from stacking the handler.
            _agentSettings.UrlChanged -= OnUrlChanged;
            _agentSettings.UrlChanged += OnUrlChanged;
            _agentSettings.InvokeOnExternalUrlUsed(_settings.GetServerUrls().LocalUrl);
        }

        /// <summary>
        /// Restarts the connection only when the changed URL belongs to this connection's local
        /// server URL.
        /// </summary>
        private async void OnUrlChanged(string url)
        {
            if (_settings.GetServerUrls().LocalUrl != url)
                return;

            await StopAsync();
            await StartAsync();
        }

        private async Task ConnectToUrlAsync(string url)
        {
            // Any existing socket is stopped and disposed before a new one replaces it.
            if (GetIsConnected() || _socket != null)
                await DisconnectAsync();

            _socket = new SocketClient(url, _settings.GetUserName(), _settings.GetPassword(),
                _settings.GetExtraHeaders(), 0u);
            _socket.MessageReceived += OnSocketMessage;
            _socket.Closed += OnSocketClosed;
            await _socket.StartAsync();
            // Marked connected, and Connected raised, only after the socket has started.
            SetConnected(true);
            _timer.Elapsed += _timer_Elapsed;
            _timer.Start();
            _logger.Info($"Successfully connected on a web socket to {url}");
        }

        /// <summary>
        /// Handlers are detached before disposal, so events from the old socket no longer reach
        /// this connection.
        /// </summary>
        private void DisposeSocket()
        {
            _socket.MessageReceived -= OnSocketMessage;
            _socket.Closed -= OnSocketClosed;
            _socket.Dispose();
            _socket = null;
        }

        private async Task DisconnectAsync()
        {
            // The flag is cleared and the timer stopped even when no socket exists.
            SetConnected(false);
            _timer.Elapsed -= _timer_Elapsed;
            _timer.Stop();

            if (_socket == null)
                return;

            await _socket.StopAsync();
            DisposeSocket();
        }

        #endregion

        private async Task<CommandResponse> SendCommandWithTimeoutAsync(BaseClientCommand c)
        {
            try
            {
                // Registered before sending, so a reply that arrives quickly can still be matched.
                var tcs = AddNewTaskCompletionSource(c.RequestId);
                var json = JsonConvert.SerializeObject(c);

                await SendMessageAsync(json);

                var result = await tcs.WaitAsync(30000);

                return result;
            }
            catch (TaskCanceledException)
            {
                TryRemoveTaskCompletionSourceIfTimeOut(c.RequestId);
                throw new WebSocketRequestTimedOutException(c.RequestId, c.CommandType);
            }
            catch (Exception)
            {
                _logger.Debug($"WebSocketConnection: Exception while sending command {c.GetType()}");
                throw;
            }
        }

        #region Reconnect

        private async void OnSocketClosed(WebSocketCloseStatusExtension status)
        {
            // Loops until a reconnect succeeds or reconnecting is turned off.
            SetConnected(false);

            while (true)
            {
                try
                {
                    // We doubled the wait at each time by two before trying to reconnect.
                    _waitMs = Math.Min(_waitMs * 2, 120000);

                    // Starting from 5000, the cap is reached on the fifth attempt, and
                    // ReconnectFailed is raised before that and each later attempt.
                    if (_waitMs >= 120000)
                        ReconnectFailed?.Invoke();

                    await Task.Delay(_waitMs);

                    // Checked after the delay, so StopAsync or Dispose during the wait cancels the
                    // reconnect.
                    if (_tryToRestartOnWebSocketClosedUnexpectedly == false)
                        return;

                    try
                    {
                        await _semaphoreSlimStart.WaitAsync();

                        // Checked again under the lock, since StopAsync may have run while this
                        // loop waited for the semaphore.
                        if (_tryToRestartOnWebSocketClosedUnexpectedly == false)
                            return;

                        await DisconnectAsync();
                        await ConnectAsync();
                    }
                    finally
                    {
                        _semaphoreSlimStart.Release();
                    }

                    // The delay is reset only after ConnectAsync returns without throwing.
                    _waitMs = 5000;
                    break;
                }
                catch (Exception e)
                {
                    // A failed attempt is logged and the loop retries after a longer delay.
                    _logger.LogError(e, "Error when trying to reconnect on a web socket " +
                                        $"(Urls={GetServerUrls()}." +
                                        "(036989C8-3FB3-48C5-BC2E-BB07EA57DCD4) We try again");
                }
            }
        }

        #endregion

        private async Task SendMessageAsync(string message)
        {
            try
            {
                await _semaphoreSlimSend.WaitAsync();
                await _socket.SendAsync(message);
            }
            finally
            {
                _semaphoreSlimSend.Release();
            }
        }

        private TaskCompletionSource<CommandResponse> AddNewTaskCompletionSource(Guid requestId)
        {
            var tcs = new TaskCompletionSource<CommandResponse>();
            // If the id is already pending, the new source is not stored and can only end by
            // timeout.
            _taskCompletionSources.TryAdd(requestId, tcs);
            return tcs;
        }

        private void TryRemoveTaskCompletionSourceIfTimeOut(Guid requestId)
        {
            _taskCompletionSources.TryRemove(requestId, out _);
        }

        private void OnSocketMessage(byte[] message)
        {
            try
            {
                // A message shorter than the header simply fails this comparison and is handled as
                // a normal message.
                if (message.Take(FrameWrapperSerializer.header.Length).SequenceEqual(FrameWrapperSerializer.header))
                {
                    var frame = FrameWrapperSerializer.Deserialize(message);
                    FrameReceived?.Invoke(frame.Item1, frame.Item2);
                    return;
                }

                var m = MessageSerializer.Deserialize(message);
                // TryRemove ensures each reply completes its request at most once, even if two
                // copies of the reply arrive.
                if (_taskCompletionSources.TryRemove(m.GetRequestId(), out var tcs))
                {
                    tcs.TrySetResult(m);
                    return;
                }

                MessageReceived?.Invoke(m);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sends nothing while disconnected; errors from the keep-alive, including timeouts, are
        /// ignored, and its reply is consumed through the pending-request map.
        /// </summary>
        private async void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (!GetIsConnected())
                return;

            try
            {
                var command = new KeepAliveCommand
                {
                    CommandType = CommandType.KeepAlive,
                    RequestId = Guid.NewGuid()
                };
                await SendCommandAsync(command);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Events fire only on a real change, so repeated disconnects raise Disconnected once.
        /// </summary>
        private void SetConnected(bool connected)
        {
            var wasConnected = GetIsConnected();
            SetIsConnected(connected);
            if (wasConnected != connected)
            {
                if (connected)
                {
                    Connected?.Invoke();
                    return;
                }

                Disconnected?.Invoke();
            }
        }
    }
}
