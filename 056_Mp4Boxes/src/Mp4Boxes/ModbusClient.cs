/*
 * Modbus TCP client over a TCP connection from the factory. Reads of coils (function 1) and
 * discrete inputs (function 2), and single-coil writes (function 5), each send a 4-byte payload.
 * BuildRequest prefixes that payload with a header of transaction id, zero protocol id, length,
 * unit id and function code. Each request and its reply run under one lock, and a reply flagged as
 * an exception becomes a ModbusException. Callers get the reply starting at the unit id, so index
 * 1 is the function code and index 2 is either the byte count or the error code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Gardalor.RealTimeFrameProviding;
using Basic.Exceptions;

namespace Mp4Boxes
{
    public class ModbusClient : IDisposable
    {
        /// <summary>
        /// Two zero bytes, written as the protocol identifier of every request header.
        /// </summary>
        private static readonly byte[] usRegAddress = new byte[2];
        /// <summary>
        /// Zero value for a single-coil write, meaning off.
        /// </summary>
        private static readonly byte[] usRegLightOff = new byte[2];
        /// <summary>
        /// 0xFF00 is the Modbus value meaning coil on.
        /// </summary>
        private static readonly byte[] usRegLightOn = { 0xFF, 0x00 };
        private readonly BufferPool _memoryAlocator;
        private readonly RtspTcpClient protocolClient;
        private readonly string host;
        private readonly int port;
        private readonly ModbusParameters connectionParameters;
        /// <summary>
        /// Incremented after each successful send; as a ushort, it wraps from 65535 to 0.
        /// </summary>
        private ushort transactionId;
        /// <summary>
        /// Keeps each request paired with its own response when the alarm stream and the alarm
        /// source share one client.
        /// </summary>
        private readonly object sendLock = new object();

        public ModbusClient(ConnectionParameters connectionParameters, ModbusParameters vestaAlarmInputSubstreamConfiguration,
            RtspTcpClientFactory clientFactory, BufferPool memoryAlocator)
        {
            protocolClient = clientFactory.Create(connectionParameters);
            _memoryAlocator = memoryAlocator;
            host = ConnectionParameterExtensions.GetHost(connectionParameters);
            port = ConnectionParameterExtensions.GetExternalNetworkPort(connectionParameters, ModbusDefaults.ModbusPort);
            this.connectionParameters = vestaAlarmInputSubstreamConfiguration;
        }
        public void Connect()
        {
            try
            {
                protocolClient.Connect(host, port);
            }
            catch (Exception innerException)
            {
                // Fatal runtime exceptions are rethrown unchanged; every other failure is wrapped
                // as ConnectionException.
                if (innerException is ThreadAbortException || 
                    innerException is StackOverflowException || 
                    innerException is OutOfMemoryException)
                    throw;
                throw new ConnectionException("Could not connect to the Modbus server.", innerException);
            }
        }

        public List<ChannelStatus> ReadDiscreteInputs()
        {
            return ReadBoolCommand(2, connectionParameters.InputAddress, connectionParameters.InputsCount);
        }

        public List<ChannelStatus> ReadCoils()
        {
            return ReadBoolCommand(1, connectionParameters.OutputAddress,
                connectionParameters.OutputsCount);
        }

        private List<ChannelStatus> ReadBoolCommand(byte slaveCommand, ushort address, ushort count)
        {
            // The payload is the start address followed by the quantity, each converted by
            // ByteOrderSource; e.g. address 0 and count 16 give the address bytes, then the count
            // bytes.
            using (var bufferBit = ByteOrderSource.GetInstance().ToBuffer(address, _memoryAlocator))
            using (var bufferCountBit = ByteOrderSource.GetInstance().ToBuffer(count, _memoryAlocator))
            using (var bufferBitCount = _memoryAlocator.Allocate(4))
            {
                BufferOps.CopyToBuffer(bufferBitCount, bufferBit, 0);
                BufferOps.CopyRange(bufferBitCount, bufferCountBit, bufferBit.Length,
                    0, bufferCountBit.Length);
                using (var response = ExecuteRequest(slaveCommand, bufferBitCount))
                {
                    return ParseBits(response, count);
                }
            }
        }

        /// <summary>
        /// Unpacks a read reply: byte 2 is the data byte count, and each following byte supplies up
        /// to 8 channels, least significant bit first. Unpacking stops at count. E.g. count 10 with
        /// bytes 0x05, 0x02 marks channels 0, 2 and 9 on. If the device sends fewer bytes than
        /// needed, the list is shorter than count.
        /// </summary>
        internal static List<ChannelStatus> ParseBits(ByteBuffer response, int count)
        {
            // At least unit id, function code and byte count are needed before reading index 2.
            if (response.Length < 3)
            {
                throw new ModbusException("The response from the Modbus server is malformed.");
            }

            byte byteCount = response[2];
            // The declared byte count must fit in what was actually received.
            if (byteCount > response.Length - 3)
            {
                throw new ModbusException("The response from the Modbus server is malformed.");
            }

            var result = new List<ChannelStatus>(count);
            var index = 0;
            for (var position = 3; position < 3 + byteCount; position++)
            {
                byte value = response[position];
                for (var bit = 0; bit < 8 && index < count; index++, bit++)
                {
                    var state = value >> bit & 1;
                    result.Add(new ChannelStatus(index, state));
                }
            }
            return result;
        }

        public void WriteSingleCoil(ushort LightAdress, bool isOn)
        {
            using (var bufferLightAdress = ByteOrderSource.GetInstance().ToBuffer(LightAdress, _memoryAlocator))
            using (var bufferBitCommand = _memoryAlocator.Allocate(4))
            {
                // Reply payload of a write is not inspected; only an exception flag in it raises
                // an error.
                var result = isOn ? usRegLightOn : usRegLightOff;
                BufferOps.CopyToBuffer(bufferBitCommand, bufferLightAdress, 0);
                BufferOps.CopyBytes(bufferBitCommand, result, bufferLightAdress.Length);
                using (ExecuteRequest(5, bufferBitCommand))
                {
                }
            }
        }

        private ByteBuffer ExecuteRequest(byte functionCode, ByteBuffer data)
        {
            ByteBuffer response;
            lock (sendLock)
            {
                SendRequest(functionCode, data);
                response = ReadResponse();
            }

            // The exception check runs outside the lock, after the reply is fully read.
            if (IsException(response))
            {
                throw new ModbusException(GetMessageFromBufferByErrorCode(response));
            }

            return response;
        }

        private static bool IsException(ByteBuffer response)
        {
            // A set high bit in the function code marks a Modbus exception reply.
            return (response[1] & 0x80) != 0;
        }

        private void SendRequest(byte functionCode, ByteBuffer modbusMessage)
        {
            using (var request = BuildRequest(functionCode, modbusMessage))
            {
                var networkStream = protocolClient.GetStream();
                try
                {
                    StreamExtensions.WriteSegment(networkStream, request);
                    // The id advances only after a successful write, so a failed send reuses the
                    // same id next time.
                    ++transactionId;
                }
                catch (IOException ioException)
                {
                    throw new ModbusException("An error occurred when sending a request over the network.",
                        ioException);
                }
                catch (ObjectDisposedException odException)
                {
                    throw new ModbusException("The connection was closed.", odException);
                }
            }
        }

        private ByteBuffer BuildRequest(byte functionCode, ByteBuffer modbusMessage)
        {
            // Header is 8 bytes: 2 transaction id, 2 protocol id, 2 length, 1 unit id, 1 function
            // code.
            var size = 8 + modbusMessage.Length;
            var request = _memoryAlocator.Allocate(size);
            using (var transactionIdBuffer = ByteOrderSource.GetInstance().ToBuffer(transactionId, _memoryAlocator))
            using (var lengthBuffer = ByteOrderSource.GetInstance().ToBuffer(6, _memoryAlocator))
            using (var header = _memoryAlocator.Allocate(8))
            {
                // header may be a slice of a pooled array; BufferBytes takes absolute indices,
                // while the copy helpers take positions relative to header.Offset, hence the
                // subtractions.
                var offset = header.Offset;

                BufferOps.CopyToBuffer(header, transactionIdBuffer, 0);
                offset += transactionIdBuffer.Length;

                BufferOps.CopyBytes(header, usRegAddress, offset - header.Offset);
                offset += usRegAddress.Length;

                BufferOps.CopyToBuffer(header, lengthBuffer, offset - header.Offset);
                offset += lengthBuffer.Length;

                header.BufferBytes[offset] = connectionParameters.SlaveId;
                offset++;

                header.BufferBytes[offset] = functionCode;

                BufferOps.CopyToBuffer(request, header, 0);
                BufferOps.CopyToBuffer(request, modbusMessage, 8);
            }

            return request;
        }

        private ByteBuffer ReadResponse()
        {
            // 65542 bytes hold the 6-byte prefix plus the largest length a ushort can declare
            // (65535).
            using (var recvbuf = _memoryAlocator.Allocate(65542))
            {
                var networkStream = protocolClient.GetStream();
                // Bytes 4 and 5 of the reply hold the length of everything after them.
                var offset = 4 + recvbuf.Offset;
                ushort usLength;
                try
                {
                    var received = 0;
                    // The loop first gathers the 6-byte prefix so the length can be read; a read
                    // of zero bytes means the peer closed.
                    while (received < 6)
                    {
                        var read = networkStream.Read(recvbuf.BufferBytes, recvbuf.Offset + received, 65542 - received);
                        if (read <= 0)
                            throw new ModbusException("The connection was closed.");
                        received += read;
                    }

                    usLength = ByteOrderSource.GetInstance().ToUInt16(recvbuf.BufferBytes, offset);
                    // Fewer than 3 bytes cannot hold unit id, function code and one data byte.
                    if (usLength < 3)
                        throw new ModbusException("The response from the Modbus server is malformed.");

                    // Reading continues until the whole frame declared by the length field has
                    // arrived.
                    while (received < 6 + usLength)
                    {
                        var read = networkStream.Read(recvbuf.BufferBytes, recvbuf.Offset + received, 65542 - received);
                        if (read <= 0)
                            throw new ModbusException("The connection was closed.");
                        received += read;
                    }
                }
                catch (IOException ioException)
                {
                    throw new ModbusException(
                        "An error occurred while reading the response from the Modbus server.", ioException);
                }
                catch (ObjectDisposedException objectDisposedException)
                {
                    throw new ModbusException("The connection was closed.", objectDisposedException);
                }

                // Drops the 6-byte prefix, so the returned buffer starts at the unit id and spans
                // usLength bytes.
                return recvbuf.CreateFromBufferOffset(6, usLength);
            }
        }

        public void Dispose()
        {
            ((IDisposable) protocolClient).Dispose();
        }

        private static string GetMessageFromBufferByErrorCode(ByteBuffer response)
        {
            // In an exception reply, byte 2 holds the error code; codes 4 and 7 share one message,
            // and unknown codes get a generic one.
            switch (response[2])
            {
                case 1:
                    return "The received request cannot be processed.";
                case 2:
                    return "The data address specified in the query is not available.";
                case 3:
                    return "The value contained in the query data field is an invalid value.";
                case 5:
                    return "The slave device received a request and processes it, but it requires a lot of time.";
                case 6:
                    return "The slave device is occupied by the processing of the command.Repeat the request later.";
                case 4:
                case 7:
                    return "The slave cannot execute the software function specified in the query.In the process of execution, an error occurred.";
                case 8:
                    return "The slave device when reading extended memory detected a parity error.";
                default:
                    return "An unknown error occurred.";
            }
        }
    }
}
