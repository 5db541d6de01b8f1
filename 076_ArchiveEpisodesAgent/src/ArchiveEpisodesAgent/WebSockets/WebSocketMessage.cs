/*
 * A received message: its WebSocket message type and its data segment. The data stays default,
 * with no array, for close messages.
 */
using System;
using System.Net.WebSockets;

namespace ArchiveEpisodesAgent.WebSockets
{
    public class WebSocketMessage
    {
        public WebSocketMessage(WebSocketMessageType type, ArraySegment<byte> data = default)
        {
            Type = type;
            Data = data;
        }

        public WebSocketMessageType Type { get; }
        public ArraySegment<byte> Data { get; }
    }
}
