/*
 * Runs one WebSocket connection. It accepts the socket, reads each whole message into one reused
 * buffer, decodes it as ASCII JSON and passes it to the default command processor. It stops when
 * the socket leaves Open or a close frame arrives, then closes normally. Messages are handled one
 * at a time, so a slow processor delays the next receive. Each reply is sent as one binary
 * message: a fixed header followed by the payload.
 */
using System;
using System.Text;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace ArchiveEpisodesAgent.WebSockets
{
    public partial class WebSocketConnectionController : IConnectionController
    {
        public async Task RunWebSocketAsync()
        {
            // 1 << 20 is 1,048,576 bytes. A message that fills the buffer without ending throws
            // OverflowException in ReceiveMessageAsync.
            var buffer = new byte[1 << 20];

            var webSocket = await AcceptWebSocketAsync();

            while (true)
            {
                if (webSocket.State != WebSocketState.Open)
                    break;

                // The buffer is reused, so the returned segment is valid only until the next
                // receive. Processing is awaited before that receive happens.
                var webSocketMessage = await ReceiveMessageAsync(buffer, webSocket, CancellationToken.None);

                if (webSocketMessage.Type == WebSocketMessageType.Close)
                    break;

                await ProcessTextMessageAsync(webSocketMessage.Data);
            }

            await CloseConnectionAsync(WebSocketCloseStatus.NormalClosure, null);
        }

        public async Task SendCommandResponseAsync(CommandResponse commandResponse)
        {
            // Offsets are running sums of the field sizes: request id at 0, command type at 36,
            // message code at 38, payload length at 40, reserved bytes at 44, payload at 64.
            var buffer = new byte[commandResponse.FullLength];

            // The default Guid.ToString() format gives 36 ASCII characters, exactly RequestIdSize.
            Buffer.BlockCopy(Encoding.ASCII.GetBytes(commandResponse.RequestId.ToString()), 0, buffer, 0, CommandResponse.RequestIdSize);
            // BitConverter uses the machine's byte order, which is little-endian on common
            // platforms, so the receiver must read these fields the same way.
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)commandResponse.CommandType), 0, buffer, CommandResponse.RequestIdSize, CommandResponse.CommandTypeSize);
            Buffer.BlockCopy(BitConverter.GetBytes((ushort)commandResponse.MessageCode), 0, buffer, CommandResponse.RequestIdSize + CommandResponse.CommandTypeSize, CommandResponse.MessageCodeSize);
            Buffer.BlockCopy(BitConverter.GetBytes(commandResponse.PayloadLength), 0, buffer, CommandResponse.RequestIdSize + CommandResponse.CommandTypeSize + CommandResponse.MessageCodeSize, CommandResponse.PayloadLengthSize);
            Buffer.BlockCopy(CommandResponse.ReservedBytes, 0, buffer, CommandResponse.RequestIdSize + CommandResponse.CommandTypeSize + CommandResponse.MessageCodeSize + CommandResponse.PayloadLengthSize, CommandResponse.ReservedBytesSize);
            Buffer.BlockCopy(commandResponse.Payload, 0, buffer, CommandResponse.RequestIdSize + CommandResponse.CommandTypeSize + CommandResponse.MessageCodeSize + CommandResponse.PayloadLengthSize + CommandResponse.ReservedBytesSize, commandResponse.PayloadLength);

            await SendBytesAsync(buffer);
        }

        public async Task SendBytesAsync(byte[] buffer)
        {
            await WebSocket.SendAsync(new ArraySegment<byte>(buffer), WebSocketMessageType.Binary, true, CancellationToken.None);
        }

        private async Task<WebSocketMessage> ReceiveMessageAsync(byte[] buffer, WebSocket webSocket, CancellationToken cancellationToken)
        {
            var received = 0;

            do
            {
                // Each receive writes after the bytes already gathered, so the fragments of one
                // message land next to each other.
                var result = await webSocket.ReceiveAsync(new ArraySegment<byte>(buffer, received, buffer.Length - received), cancellationToken);

                if (result.MessageType == WebSocketMessageType.Close)
                    return new WebSocketMessage(result.MessageType);

                received += result.Count;

                // If the buffer is full but the message has not ended, no room is left, so it
                // throws instead of receiving into an empty segment.
                if (result.EndOfMessage)
                    break;
                else if (received == buffer.Length)
                    throw new OverflowException();

            } while (true);

            // The segment covers only the received bytes. The type is reported as Binary even when
            // the message arrived as text.
            return new WebSocketMessage(WebSocketMessageType.Binary, new ArraySegment<byte>(buffer, 0, received));
        }

        private async Task ProcessTextMessageAsync(ArraySegment<byte> messageData)
        {
            // ASCII decoding turns any non-ASCII byte in the JSON into '?'.
            var commandJson = Encoding.ASCII.GetString(messageData);

            await DefaultCommandProcessor.ProcessCommandAsync(commandJson);
        }

        /// <summary>
        /// Replies to a received close, otherwise does nothing unless the socket is Open, so
        /// repeated calls are harmless.
        /// </summary>
        public async Task CloseConnectionAsync(WebSocketCloseStatus status, string errorMessage)
        {
            if (WebSocket.State == WebSocketState.CloseReceived)
            {
                await WebSocket.CloseOutputAsync(status, errorMessage, CancellationToken.None);
                return;
            }

            if (WebSocket.State != WebSocketState.Open)
                return;

            await WebSocket.CloseOutputAsync(status, errorMessage, CancellationToken.None);
            await WebSocket.CloseAsync(status, errorMessage, CancellationToken.None);
        }
    }
}
