/*
 * Holds a reply to a client command: its request ID, command type, message code and an optional
 * payload. It also holds the fixed header field sizes, which the serializer uses to lay out the
 * reply's bytes.
 */
using System;

namespace ArchiveEpisodesAgent.WebSockets
{
    public class CommandResponse
    {
        public const int RequestIdSize = 36;
        public const int CommandTypeSize = 2;
        public const int MessageCodeSize = 2;
        public const int PayloadLengthSize = 4;
        public const int ReservedBytesSize = 20;
        /// <summary>
        /// Equals the sum of the field sizes above: 36 + 2 + 2 + 4 + 20 = 64.
        /// </summary>
        private const int HeaderLength = 64;

        public CommandResponse(Guid requestId, CommandType commandType, MessageCode messageCode)
            : this(requestId, commandType, messageCode, Array.Empty<byte>())
        {
        }

        public CommandResponse(Guid requestId, CommandType commandType, MessageCode messageCode, byte[] payload)
        {
            RequestId = requestId;
            CommandType = commandType;
            MessageCode = messageCode;
            Payload = payload;
        }

        public Guid RequestId { get; }
        public CommandType CommandType { get; }
        public MessageCode MessageCode { get; }
        public int PayloadLength => Payload.Length;
        public byte[] Payload { get; }
        /// <summary>
        /// For example, a 10-byte payload gives 64 + 10 = 74 bytes, and the parameterless payload
        /// gives 64.
        /// </summary>
        public int FullLength
        {
            get
            {
                int fullLength = HeaderLength + PayloadLength;
                return fullLength;
            }
        }

        /// <summary>
        /// A single shared all-zero array that fills the reserved header area.
        /// </summary>
        public static byte[] ReservedBytes { get; } = new byte[ReservedBytesSize];
    }
}
