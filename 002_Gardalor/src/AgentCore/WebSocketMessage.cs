/*
 * Pairs an incoming or outgoing payload with its WebSocket message type, both fixed at
 * construction.
 */
using System.Net.WebSockets;

namespace AgentCore
{
    public class WebSocketMessage
    {
        private readonly WebSocketMessageType messageType;
        private readonly System.ArraySegment<byte> payload;

        public WebSocketMessage(System.ArraySegment<byte> payload, WebSocketMessageType messageType)
        {
            this.payload = payload;
            this.messageType = messageType;
        }

        public WebSocketMessageType GetMessageType()
        {
            return messageType;
        }

        /// <summary>
        /// ArraySegment is a struct view, so the copy returned still points into the same
        /// underlying array.
        /// </summary>
        public System.ArraySegment<byte> GetPayload()
        {
            return payload;
        }
    }
}
