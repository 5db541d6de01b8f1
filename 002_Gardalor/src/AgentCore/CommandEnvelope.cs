/*
 * Holds one command's request id, command type, message code and payload as read-only fields
 * behind getter methods. The three-argument constructor chains to the four-argument one with a
 * zero-length payload, and both length getters are worked out from whichever array was stored.
 */
using System;

namespace AgentCore
{
    public class CommandEnvelope
    {
        /// <summary>
        /// Twenty zero bytes returned to every caller of GetEmptyPayload; the three-argument
        /// constructor does not use this array.
        /// </summary>
        private static readonly byte[] emptyPayload = new byte[20];
        private readonly Guid requestId;
        private readonly ArchiveEpisodesAgent.WebSockets.CommandType commandType;
        private readonly ArchiveEpisodesAgent.WebSockets.MessageCode messageCode;
        private readonly byte[] payload;

        public CommandEnvelope(
            Guid requestId,
            ArchiveEpisodesAgent.WebSockets.CommandType commandType,
            ArchiveEpisodesAgent.WebSockets.MessageCode messageCode)
            : this(requestId, commandType, messageCode, new byte[0])
        {
        }

        public CommandEnvelope(
            Guid requestId,
            ArchiveEpisodesAgent.WebSockets.CommandType commandType,
            ArchiveEpisodesAgent.WebSockets.MessageCode messageCode,
            byte[] payload)
        {
            this.requestId = requestId;
            this.commandType = commandType;
            this.messageCode = messageCode;
            // The array is kept by reference, so GetPayload hands back the caller's own array and
            // later writes to it show through.
            this.payload = payload;
        }

        public Guid GetRequestId()
        {
            return requestId;
        }

        public ArchiveEpisodesAgent.WebSockets.CommandType GetCommandType()
        {
            return commandType;
        }

        public ArchiveEpisodesAgent.WebSockets.MessageCode GetMessageCode()
        {
            return messageCode;
        }

        public int GetPayloadLength()
        {
            return GetPayload().Length;
        }

        public static byte[] GetEmptyPayload()
        {
            return emptyPayload;
        }

        public byte[] GetPayload()
        {
            return payload;
        }

        public int GetTotalLength()
        {
            // Adds a fixed 64 to the payload length, so a 20-byte payload gives 84 and an empty
            // one gives 64.
            int totalLength = 64 + GetPayloadLength();
            return totalLength;
        }
    }
}
