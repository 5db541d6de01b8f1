/*
 * Header of a binary reply. The size constants fix the field layout that SendCommandResponseAsync
 * writes, in this order: request id text, command type, message code, payload length, reserved
 * bytes, then the payload.
 */
using System;

using Gardalor.Network.WebSockets.Enums;

namespace ArchiveEpisodesAgent.WebSockets
{
    public class CommandResponse
    {
        public const int RequestIdSize = 36;
        public const int CommandTypeSize = 2;
        public const int MessageCodeSize = 2;
        public const int PayloadLengthSize = 4;
        public const int ReservedBytesSize = 20;

        public Guid RequestId { get; }
        public CommandType CommandType { get; }
        public MessageCode MessageCode { get; }
        public int PayloadLength { get; }

        public static byte[] ReservedBytes { get; } = new byte[ReservedBytesSize];
        public byte[] Payload { get; }
        /// <summary>
        /// The header fields add up to 64 bytes, so a 10-byte payload gives a FullLength of 74.
        /// </summary>
        public int FullLength => RequestIdSize + CommandTypeSize + MessageCodeSize + PayloadLengthSize + ReservedBytesSize + PayloadLength;
    }
}
