/*
 * Converts a CommandResponse to and from a flat byte frame. The frame holds the request id as 36
 * UTF-8 characters, the command type and message code as 16-bit values, a 32-bit payload length, a
 * 20-byte hash, and then the payload. Both methods use the same field order and sizes, giving a
 * 64-byte header, so a change to one method must be made in the other as well.
 */
using System;
using System.IO;
using System.Text;
using Gardalor.ClientServer;
using Gardalor.ClientServer.WebSockets;
using ServerCore;

namespace RequestProcessors
{
    public static class MessageSerializer
    {
        public static byte[] Serialize(CommandResponse response)
        {
            // Guid.ToString() gives the 36-character hyphenated form, which is why exactly 36
            // bytes are written below.
            var idByte = Encoding.UTF8.GetBytes(response.GetRequestId().ToString());
            // BitConverter uses the machine's byte order, so both sides of the exchange must share
            // it for the values to round-trip.
            var commandTypeByte = BitConverter.GetBytes((short) response.GetCommandType());
            var messageCodeByte = BitConverter.GetBytes(((short) response.GetMessageCode()));
            var length = BitConverter.GetBytes(response.GetPayloadLength());

            // GetTotalLength must equal 64 plus the payload length. The MemoryStream wraps this
            // fixed buffer and cannot grow, so a shorter buffer makes a write throw.
            var buffer = new byte[response.GetTotalLength()];
            using (var ms = new MemoryStream(buffer))
            {
                ms.Write(idByte, 0, 36);
                ms.Write(commandTypeByte, 0, 2);
                ms.Write(messageCodeByte, 0, 2);
                ms.Write(length,0, 4);

                // The hash comes from a static CommandResponse method rather than from this
                // response's own data.
                ms.Write(CommandResponse.GetHash(), 0, 20);

                ms.Write(response.GetPayload(), 0, response.GetPayloadLength());
            }
            return buffer;
        }

        public static CommandResponse Deserialize(byte[] data)
        {
            using (var ms = new MemoryStream(data))
            {
                var bytesId = new byte[36];
                ms.Read(bytesId, 0, bytesId.Length);
                // Guid.Parse throws a FormatException when these 36 bytes do not form a valid Guid
                // string, for example when the frame is shorter than the header.
                var id = Guid.Parse(Encoding.UTF8.GetString(bytesId));

                var bytesCommand = new byte[2];
                ms.Read(bytesCommand, 0, bytesCommand.Length);
                var commandType = (CommandType) BitConverter.ToInt16(bytesCommand, 0);

                var bytesMessageCode = new byte[2];
                ms.Read(bytesMessageCode, 0, bytesMessageCode.Length);
                var messageCode = (MessageCode) BitConverter.ToInt16(bytesMessageCode, 0);

                var bytesLength = new byte[4];
                ms.Read(bytesLength, 0, bytesLength.Length);
                var length = BitConverter.ToInt32(bytesLength, 0);

                var hash = new byte[20];
                ms.Read(hash, 0, hash.Length);

                // Checked after the 64-byte header has been read. For a 100-byte frame, 36 bytes
                // remain, so a length field of 40 is rejected while 36 is accepted.
                if (length < 0 || length > ms.Length - ms.Position)
                    throw new InvalidDataException("Payload length does not match message size.");

                var payload = new byte[length];
                ms.Read(payload, 0, payload.Length);

                return new CommandResponse(id, commandType, messageCode, payload);
            }
        }
    }
}
