/*
 * Converts a CommandEnvelope to and from a binary message with a 64-byte header followed by the
 * payload. The header holds 36 bytes of request id text, a 2-byte command type, a 2-byte message
 * code, a 4-byte payload length and 20 reserved bytes. Decode finds each field only by position,
 * so Encode and Decode must keep the same order and widths. Numbers go through BitConverter and
 * use the machine's byte order.
 */
using System;
using System.IO;

namespace AgentCore
{
    public static class MessageFrameCodec
    {
        public static byte[] Encode(CommandEnvelope envelope)
        {
            // Encode writes the first 36 UTF-8 bytes of the id's text form, which are the 36
            // characters Decode parses as a Guid.
            byte[] requestIdBytes = System.Text.Encoding.UTF8.GetBytes(envelope.GetRequestId().ToString());
            byte[] commandTypeBytes = BitConverter.GetBytes((short)envelope.GetCommandType());
            byte[] messageCodeBytes = BitConverter.GetBytes((short)envelope.GetMessageCode());
            byte[] bodyLengthBytes = BitConverter.GetBytes(envelope.GetPayloadLength());
            var result = new byte[envelope.GetTotalLength()];
            // The stream wraps the fixed-size result array and cannot grow, so GetTotalLength must
            // cover the 64 header bytes plus the payload.
            using (MemoryStream stream = new MemoryStream(result))
            {
                stream.Write(requestIdBytes, 0, 36);
                stream.Write(commandTypeBytes, 0, 2);
                stream.Write(messageCodeBytes, 0, 2);
                stream.Write(bodyLengthBytes, 0, 4);

                // The reserved bytes come from GetEmptyPayload, and Decode reads past them without
                // using them.
                stream.Write(CommandEnvelope.GetEmptyPayload(), 0, 20);
                stream.Write(envelope.GetPayload(), 0, envelope.GetPayloadLength());
            }

            return result;
        }

        public static CommandEnvelope Decode(byte[] bytes)
        {
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                byte[] requestIdBytes = new byte[36];
                stream.Read(requestIdBytes, 0, requestIdBytes.Length);
                Guid requestId = Guid.Parse(System.Text.Encoding.UTF8.GetString(requestIdBytes));
                byte[] commandTypeBytes = new byte[2];
                stream.Read(commandTypeBytes, 0, commandTypeBytes.Length);
                var commandType = (ArchiveEpisodesAgent.WebSockets.CommandType)BitConverter.ToInt16(commandTypeBytes, 0);
                byte[] messageCodeBytes = new byte[2];
                stream.Read(messageCodeBytes, 0, messageCodeBytes.Length);
                var messageCode = (ArchiveEpisodesAgent.WebSockets.MessageCode)BitConverter.ToInt16(messageCodeBytes, 0);

                byte[] payloadLengthBytes = new byte[4];
                stream.Read(payloadLengthBytes, 0, payloadLengthBytes.Length);
                var payloadLength = BitConverter.ToInt32(payloadLengthBytes, 0);

                byte[] reserved = new byte[20];
                stream.Read(reserved, 0, reserved.Length);

                // The length is checked against what is left after the header: a 74-byte message
                // has 10 bytes left at position 64, so a length above 10 or below zero is
                // rejected.
                if (payloadLength < 0 || payloadLength > stream.Length - stream.Position)
                {
                    throw new InvalidDataException("Payload length does not match the message size.");
                }

                byte[] payload = new byte[payloadLength];
                stream.Read(payload, 0, payload.Length);
                var envelope = new CommandEnvelope(requestId, commandType, messageCode, payload);

                return envelope;
            }
        }
    }
}
