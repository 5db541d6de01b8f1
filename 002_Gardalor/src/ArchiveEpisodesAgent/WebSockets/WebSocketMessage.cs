/*
 * Holds one complete received message: its type and a segment of data that points into the receive
 * buffer.
 */
using System;
using System.Net.WebSockets;

namespace ArchiveEpisodesAgent.WebSockets
{
    public class WebSocketMessage
    {
        public WebSocketMessage(ArraySegment<byte> data, WebSocketMessageType type)
        {
            Data = data;
            Type = type;
        }

        public WebSocketMessageType  Type { get; }
        public ArraySegment<byte> Data { get; }
    }
}
