/*
 * Runs one client WebSocket session. The session needs the ArchiveServiceUrl header to be present.
 * It accepts the socket, opens an archive service connection from that URL and the Authorization
 * header, and then reads messages until the client sends Close. Text messages are JSON commands:
 * each is routed by its CommandType to a processor from the shared storage. Binary messages go to
 * the binary frame processor. Processors reply through SendCommandResponseAsync and
 * SendBytesAsync. CloseConnectionAsync cancels the shared token, releases every processor and then
 * closes the socket.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Network.WebSockets;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Gardalor.Network.WebSockets.Dto;
using ArchiveEpisodesAgent.WebSockets.CommandProcessors;
namespace ArchiveEpisodesAgent.WebSockets
{
    public class WebSocketConnectionController : IConnectionController
    {
        /// <summary>
        /// Works out to 1,310,720 bytes, the largest message one receive buffer can hold.
        /// </summary>
        private const int ReceiveMessageBufferSize = 1024 * 1024 * 10 / 8; // 10 Mbit => bytes
        private readonly HttpContext _httpContext;
        private readonly IArchiveServiceConnectionFactory _archiveServiceConnectionFactory;
        private readonly ICommandResponseFactory _commandResponseFactory;
        private readonly IArchiveEpisodesCommandProcessorsStorage _archiveEpisodesCommandProcessorsStorage;
        /// <summary>
        /// Cancelled only by CloseConnectionAsync. It stops pending receives and sends.
        /// </summary>
        private readonly CancellationTokenSource _webSocketCts = new CancellationTokenSource();
        private readonly WebSocketBinaryFrameProcessor _webSocketBinaryFrameProcessor;
        private readonly ILogger<WebSocketConnectionController> _logger;
        private IArchiveServiceConnection _archiveServiceServiceConnection;
        private WebSocket _webSocket;

        public WebSocketConnectionController(
            HttpContext httpContext,
            IArchiveServiceConnectionFactory archiveServiceConnectionFactory,
            ICommandResponseFactory commandResponseFactory,
            IArchiveEpisodesCommandProcessorsStorage archiveEpisodesCommandProcessorsStorage,
            ILogger<WebSocketConnectionController> logger)
        {
            _httpContext = httpContext;
            _archiveServiceConnectionFactory = archiveServiceConnectionFactory;
            _commandResponseFactory = commandResponseFactory;
            _archiveEpisodesCommandProcessorsStorage = archiveEpisodesCommandProcessorsStorage;
            // The binary processor is taken in the constructor, before the socket exists, and is
            // bound to this controller.
            _webSocketBinaryFrameProcessor
                = archiveEpisodesCommandProcessorsStorage.GetBinaryMessageProcessor(this);
            _logger = logger;
        }

        public async Task RunWebSocketAsync()
        {
            byte[] buffer = new byte[ReceiveMessageBufferSize];
            // The socket must be stored before anything sends, because SendBytesAsync and
            // CloseConnectionAsync use the field.
            using var webSocket = await _httpContext.WebSockets.AcceptWebSocketAsync();
            _webSocket = webSocket;
            var isLtaUrlHeader = TryGetLtaUrl(_httpContext, out var ltaUrl);
            if (!isLtaUrlHeader)
            {
                await CloseConnectionAsync(WebSocketCloseStatus.InvalidMessageType, "LtaUrl header is missing");
                return;
            }

            var authorizationToken = _httpContext.Request.Headers["Authorization"];
            var archiveServiceServiceConnection = _archiveServiceConnectionFactory.CreateConnection(ltaUrl, authorizationToken);
            _archiveServiceServiceConnection = archiveServiceServiceConnection;
            // Each message is fully processed before the next receive, because the returned
            // message data points into the same reused buffer.
            while (true)
            {
                var webSocketMessage = await ReceiveMessageAsync(_webSocket, buffer, _webSocketCts.Token);
                if (webSocketMessage.Type == WebSocketMessageType.Close)
                {
                    await CloseConnectionAsync(WebSocketCloseStatus.NormalClosure, string.Empty);
                    break;
                }
                await ProcessWebSocketMessageAsync(webSocketMessage);
            }
        }

        public async Task SendCommandResponseAsync(CommandResponse commandResponse)
        {
            var commandResponseBytes
                = CommandResponseSerializer.SerializeToBytes(commandResponse);
            await SendBytesAsync(commandResponseBytes);
        }

        /// <summary>
        /// A send cancelled because the shared token was cancelled ends quietly. Other failures,
        /// such as WebSocketException, reach the caller, and the download push loop stops on those.
        /// </summary>
        public async Task SendBytesAsync(byte[] buffer)
        {
            ArraySegment<byte> sendingBuffer = new ArraySegment<byte>(buffer);
            try
            {
                await _webSocket.SendAsync(sendingBuffer, WebSocketMessageType.Binary, true, _webSocketCts.Token);
            }catch (TaskCanceledException)
            {
                
            }
        }

        /// <summary>
        /// The token is cancelled first so that in-flight receives and sends stop. Processors are
        /// released and the scope is disposed next. The close itself uses CancellationToken.None so
        /// that the handshake is not cut short by the token that was just cancelled.
        /// </summary>
        public async Task CloseConnectionAsync(WebSocketCloseStatus status, string errorMessage)
        {
            _webSocketCts.Cancel();
            await _archiveEpisodesCommandProcessorsStorage.DisposeAsync();
            await _webSocket.CloseAsync(status, errorMessage, CancellationToken.None);
        }

        /// <summary>
        /// Appends fragments into one buffer until EndOfMessage. It throws only when the buffer is
        /// full and the message is still unfinished. For example, a message of exactly 1,310,720
        /// bytes that ends on the last fragment still fits. The result is a view into the buffer,
        /// not a copy.
        /// </summary>
        private static async Task<WebSocketMessage> ReceiveMessageAsync(
            WebSocket webSocket, byte[] buffer, CancellationToken cancellationToken)
        {
            int dataLength = 0;

            WebSocketReceiveResult wsReceiveResult;
            do
            {
                var binarySegment = new ArraySegment<byte>(buffer, dataLength, buffer.Length - dataLength);
                wsReceiveResult = await webSocket.ReceiveAsync(binarySegment, cancellationToken);

                dataLength += wsReceiveResult.Count;

                if (dataLength >= buffer.Length && !wsReceiveResult.EndOfMessage)
                    throw new InternalBufferOverflowException(
                        "The Buffer is too small to get the Websocket Message");
            } while (!wsReceiveResult.EndOfMessage);

            var data = new ArraySegment<byte>(buffer, 0, dataLength);
            var webSocketMessage = new WebSocketMessage(data, wsReceiveResult.MessageType);
            return webSocketMessage;
        }

        private async Task ProcessWebSocketMessageAsync(WebSocketMessage webSocketMessage)
        {
            switch (webSocketMessage.Type)
            {
                case WebSocketMessageType.Text:
                    await ProcessTextMessageAsync(webSocketMessage.Data);
                    break;
                case WebSocketMessageType.Binary:
                    // The binary data is copied out of the shared receive buffer before it is
                    // handed on.
                    var messageRawData = webSocketMessage.Data.ToArray();
                    await _webSocketBinaryFrameProcessor.ProcessFrameAsync(messageRawData);
                    break;
            }
        }

        /// <summary>
        /// The text is first parsed only as BaseClientCommand to learn its CommandType. The chosen
        /// processor then parses the same string again as its own type. If the JSON cannot be
        /// parsed, clientCommand stays null, so the general handler only logs and no reply is sent.
        /// </summary>
        private async Task ProcessTextMessageAsync(ArraySegment<byte> messageData)
        {
            BaseClientCommand clientCommand = null;
            try
            {
                string commandRawStr = Encoding.UTF8.GetString(messageData);
                clientCommand = JsonSerializer.Deserialize<BaseClientCommand>(commandRawStr);
                var messageCommandProcessor = _archiveEpisodesCommandProcessorsStorage
                    .GetCommandProcessor(clientCommand.CommandType, this, _archiveServiceServiceConnection);
                await messageCommandProcessor.ProcessCommandAsync(commandRawStr);
            }
            catch (CommandProcessorNotFoundException e)
            {
                _logger.LogError(e, "Could not find a handler for a client command.");
                CommandResponse commandResponse =
                    _commandResponseFactory.CreateError("unknown command", clientCommand);
                await SendCommandResponseAsync(commandResponse);
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Error processing a team: {clientCommand?.CommandType}");
                if (clientCommand == null) return;
                CommandResponse commandResponse =
                    _commandResponseFactory.CreateError("unknown error while process command",
                        clientCommand.CommandType);
                await SendCommandResponseAsync(commandResponse);
            }
        }

        /// <summary>
        /// Any failure, such as a missing or malformed header, returns false with a null URL.
        /// </summary>
        private static bool TryGetLtaUrl(HttpContext httpContext, out Uri ltaUrl)
        {
            try
            {
                var ltaUrlRaw = httpContext.Request.Headers["ArchiveServiceUrl"];
                ltaUrl = new Uri(ltaUrlRaw);
                return true;
            }
            catch (Exception)
            {
                ltaUrl = null;
                return false;
            }
        }
    }
}
