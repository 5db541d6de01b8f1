/*
 * Serves one accepted WebSocket connection. It reads the archive service address from the LtaUrl
 * header and opens an archive session with the caller's Authorization header. It then loops,
 * receiving whole messages into one reused buffer. Binary messages go to the frame handler; text
 * messages are parsed as JSON commands and sent to a processor chosen by command type. Replies are
 * encoded and sent back as binary frames through this object, which the agent connection receives
 * as its transport. A single cancellation source links the receive loop, sends and shutdown.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

using ArchiveEpisodesAgent;
using ArchiveEpisodesAgent.WebSockets;

using Microsoft.Extensions.Logging;

using Gardalor.Network.WebSockets;

namespace AgentCore
{
    public class ArchiveSocketHandler : IWebSocketTransport
    {
        /// <summary>
        /// Cancelled by CloseAsync or on exit; the finally block reads IsCancellationRequested as
        /// the sign that the agent connection has already been disposed.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource = new();
        private WebSocket webSocket;
        private IArchiveSession archiveSession;

        private readonly Microsoft.AspNetCore.Http.HttpContext httpContext;
        private readonly IAgentSessionFactory sessionFactory;
        private readonly IMessageFactory messageFactory;
        private readonly IAgentConnection agentConnection;
        private readonly FrameMessageHandler frameHandler;
        private readonly ILogger<ArchiveSocketHandler> logger;


        public ArchiveSocketHandler(Microsoft.AspNetCore.Http.HttpContext context, IAgentSessionFactory sessionFactory, IMessageFactory messageFactory, IAgentConnection agentConnection, ILogger<ArchiveSocketHandler> logger)
        {
            this.httpContext = context;
            this.sessionFactory = sessionFactory;
            this.messageFactory = messageFactory;
            this.agentConnection = agentConnection;
            // The frame handler is obtained with this object as its transport, so frames it
            // handles can reply through SendBinaryAsync or SendMessageAsync.
            this.frameHandler = agentConnection.GetBinaryMessageProcessor(this);
            this.logger = logger;
        }

        public async Task HandleConnectionAsync()
        {
            // One 1,310,720-byte (1024 × 1280) buffer is reused for every message; a message that
            // does not fit whole makes ReceiveMessageAsync throw.
            var rst = new byte[1024 * 1280];
            var webSocket = await httpContext.WebSockets.AcceptWebSocketAsync();

            try
            {
                this.webSocket = webSocket;

                // A missing or malformed header closes the socket with InvalidMessageType before
                // any session is created.
                if (!TryGetArchiveServiceUrl(httpContext, out var url))
                {
                    await CloseAsync(WebSocketCloseStatus.InvalidMessageType, "LtaUrl header is missing");
                    return;
                }

                var r = httpContext.Request.Headers["Authorization"];


                this.archiveSession = sessionFactory.CreateSession(url, r);

                // Each message is awaited before the next is read, so processing is sequential;
                // the loop ends only on a Close message or an exception.
                while (true)
                {

                    var ms = await ReceiveMessageAsync(this.webSocket, rst, cancellationTokenSource.Token);
                    if (ms.GetMessageType() == WebSocketMessageType.Close)
                    {
                        await CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty);
                        return;
                    }

                    await DispatchAsync(ms);
                }
            }
            finally
            {
                // The socket is disposed on every exit path, including exceptions from receive or
                // dispatch.
                if (webSocket!=null) 
                { 
                    webSocket.Dispose();
                }
                // After CloseAsync has run, the token is already cancelled, so the agent
                // connection is not disposed a second time.
                if (!cancellationTokenSource.IsCancellationRequested)
                {
                    cancellationTokenSource.Cancel();
                    await agentConnection.DisposeAsync();
                }
            }
        }

        private async Task DispatchAsync(WebSocketMessage message)
        {
            if (message.GetMessageType() == WebSocketMessageType.Binary)
            {
                // ToArray copies the payload out of the shared receive buffer, so the next receive
                // cannot overwrite bytes the handler still holds.
                var binContent = message.GetPayload().ToArray();
                await frameHandler.HandleFrameAsync(binContent);
            }
            else if (message.GetMessageType() == WebSocketMessageType.Text)
            {
                await ProcessCommandAsync(message.GetPayload());
            }
        }

        public async Task SendMessageAsync(CommandEnvelope aeResponse)
        {
            var data = MessageFrameCodec.Encode(aeResponse);
            await SendBinaryAsync(data);
        }

        public async Task SendBinaryAsync(byte[] rawBytes)
        {
            var buff = new ArraySegment<byte>(rawBytes);
            try
            {
                // A cancelled send after shutdown is swallowed, so late replies are dropped
                // silently; other send errors reach the caller.
                await webSocket.SendAsync(buff, WebSocketMessageType.Binary, true, cancellationTokenSource.Token);
            }
            catch (TaskCanceledException)
            {
            }
        }

        public async Task CloseAsync(WebSocketCloseStatus closeStatus, string statusDescription)
        {
            cancellationTokenSource.Cancel();
            await agentConnection.DisposeAsync();
            // CancellationToken.None is used because the instance token was cancelled just above
            // and would otherwise abort the close handshake.
            await webSocket.CloseAsync(closeStatus, statusDescription, CancellationToken.None);
        }


        private static async Task<WebSocketMessage> ReceiveMessageAsync(WebSocket socket, byte[] buffer, CancellationToken cancellationToken)
        {
            int cbN;
            WebSocketReceiveResult result;

            // Fragments are appended at offset cbN until EndOfMessage. Example: fragments of
            // 1,000,000 and 310,720 bytes fill the buffer exactly; if the second lacks the end
            // flag this throws, and if it carries the flag a 1,310,720-byte message is returned.
            for (cbN = 0; ;)
            {
                var segment = new ArraySegment<byte>(buffer, cbN, buffer.Length - cbN);
                result = await socket.ReceiveAsync(segment, cancellationToken);

                cbN += result.Count;

                if (cbN >= buffer.Length && !result.EndOfMessage)
                {
                    throw new InternalBufferOverflowException("The Buffer is too small to get the Websocket Message");
                }

                if (result.EndOfMessage)
                {
                    break;
                }
            }
            ArraySegment<byte> rawData = new(buffer, 0, cbN);

            // The message type comes from the last fragment's result.
            return new WebSocketMessage(rawData, result.MessageType);
        }

        private async Task ProcessCommandAsync(ArraySegment<byte> buffer)
        {
            BaseClientCommand msg = null;
            try
            {
                var input = Encoding.UTF8.GetString(buffer);
                msg = JsonSerializer.Deserialize<BaseClientCommand>(input);

                var cmdProcessor = agentConnection.GetCommandProcessor(msg.CommandType, this, archiveSession);
                // The full raw JSON text is forwarded, not the parsed base command, so each
                // processor can read its own command-specific fields.
                await cmdProcessor.SendAsync(input);
            }
            catch (CommandProcessorNotFoundException ex)
            {
                this.logger.LogError(ex, "Could not find a handler for a client command.");
                // Here msg is always set, because this exception can only come after
                // deserialization succeeded.
                var r = this.messageFactory.ComposeCommand("unknown command", msg);
                await SendMessageAsync(r);
            }
            catch (Exception e)
            {
                logger.LogError(e, "Error processing a team: {CommandType}", msg?.CommandType);
                // Parse failures leave msg null, so they are only logged and the client receives
                // no reply.
                if (msg != null)
                {
                    var r2 = messageFactory.ComposeCommand("unknown error while process command", msg.CommandType);
                    await SendMessageAsync(r2);
                }
            }
        }
        

        static bool TryGetArchiveServiceUrl(Microsoft.AspNetCore.Http.HttpContext context, out Uri url)
        {
            try
            {
                // Any exception from reading the header or building the Uri, such as a relative or
                // malformed address, becomes a false result with url null.
                var u = context.Request.Headers["LtaUrl"];

                url = new Uri(u);
                return true;
            }
            catch (Exception)
            {
                url = null;
                return false;
            }
        }
    }
}
