/*
 * Converts a CommandResponse to and from a flat byte layout. The layout is a 36-byte request id
 * text, a 2-byte command type, a 2-byte message code, a 4-byte payload length and 20 reserved
 * bytes, 64 header bytes in all, followed by the payload. Both methods must keep the same field
 * order and sizes.
 */
using System;
using System.IO;
using System.Text;
using ArchiveEpisodesAgent.WebSockets;

namespace Gardalor.Network.WebSockets.Dto
{
    public static class CommandResponseSerializer
    {
        public static byte[] SerializeToBytes(CommandResponse response)
        {
            // Guid.ToString() gives the 36-character hyphenated form, so its UTF-8 bytes fill the
            // id field exactly.
            var requestIdBytes = Encoding.UTF8.GetBytes(response.RequestId.ToString());
            // BitConverter uses the machine byte order, so writer and reader must share
            // endianness.
            var commandTypeBytes = BitConverter.GetBytes((short)response.CommandType);
            var messageCodeBytes = BitConverter.GetBytes((short)response.MessageCode);
            var payloadLengthBytes = BitConverter.GetBytes(response.PayloadLength);
            
            // Each Write below fills the next part of this buffer in order.
            var responseBytes = new byte[response.FullLength];
            using var stream = new MemoryStream(responseBytes);
            stream.Write(requestIdBytes, 0, 36);
            stream.Write(commandTypeBytes, 0, 2);
            stream.Write(messageCodeBytes, 0, 2);
            stream.Write(payloadLengthBytes, 0, 4);
            stream.Write(CommandResponse.ReservedBytes, 0, 20);
            stream.Write(response.Payload, 0, response.PayloadLength);
            
            return responseBytes;
        }

        public static CommandResponse SerializeFromBytes(byte[] responseBytes)
        {
            using var stream = new MemoryStream(responseBytes);
            
            var requestIdBytes = new byte[36];
            stream.Read(requestIdBytes, 0, requestIdBytes.Length);
            // Guid.Parse throws FormatException if these bytes are not valid id text.
            var requestId = Guid.Parse(Encoding.UTF8.GetString(requestIdBytes));
            
            var commandTypeBytes = new byte[2];
            stream.Read(commandTypeBytes, 0, commandTypeBytes.Length);
            var commandType = (CommandType) BitConverter.ToInt16(commandTypeBytes, 0);
            
            var messageCodeBytes = new byte[2];
            stream.Read(messageCodeBytes, 0, messageCodeBytes.Length);
            var messageCode = (MessageCode) BitConverter.ToInt16(messageCodeBytes, 0);
            
            var payloadLengthBytes = new byte[4];
            stream.Read(payloadLengthBytes, 0, payloadLengthBytes.Length);
            var payloadLength = BitConverter.ToInt32(payloadLengthBytes, 0);
            
            var reservedBytes = new byte[20];
            stream.Read(reservedBytes, 0, reservedBytes.Length);
            
            // The size comes from the header; a length of 10 reads the 10 bytes after offset 64.
            var payload = new byte[payloadLength];
            stream.Read(payload, 0, payload.Length);

            var response = new CommandResponse(requestId, commandType, messageCode, payload);
            return response;
        }
    }
}
