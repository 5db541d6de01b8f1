using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using Gardalor.ClientServer.WebSockets;

namespace ServerCore
{
    /// <summary>
    /// A server message on the WebSocket: a 64-byte header (request id, command type, message code,
    /// payload length, reserved hash bytes) and the payload (see MessageSerializer).
    /// </summary>
    public class CommandResponse
    {
        public const int HeaderLength = 64;
        private static readonly byte[] Hash = new byte[20];

        private readonly Guid requestId;
        private readonly CommandType commandType;
        private readonly MessageCode messageCode;
        private readonly byte[] payload;

        public CommandResponse(Guid requestId, CommandType commandType, MessageCode messageCode)
            : this(requestId, commandType, messageCode, new byte[0])
        {
        }

        public CommandResponse(Guid requestId, CommandType commandType, MessageCode messageCode, byte[] payload)
        {
            this.requestId = requestId;
            this.commandType = commandType;
            this.messageCode = messageCode;
            this.payload = payload ?? new byte[0];
        }

        public Guid GetRequestId() => requestId;
        public CommandType GetCommandType() => commandType;
        public MessageCode GetMessageCode() => messageCode;
        public byte[] GetPayload() => payload;
        public byte[] GetData() => payload;
        public byte[] Payload() => payload;
        /// <summary>Bytes this message takes on the wire.</summary>
        public int CalculateCommandLength() => GetTotalLength();
        public int GetPayloadLength() => payload.Length;
        public int GetTotalLength() => HeaderLength + payload.Length;
        public static byte[] GetHash() => Hash;
    }
}
