/*
 * Serves one request-response exchange per call over two single-cell shared-memory regions it
 * creates. A command is read from one region, deserialized and handed to the handler, and the
 * serialized response is written to the other. Both regions are named from the reader id, so the
 * other party must use the same id.
 */
using System;
using System.Threading;
using Gardalor.Decoders.DecodingServer.Common.SharedMemory;
using Gardalor.Util;

namespace FrameDecoding
{
    internal class SharedMemoryCommandChannel
    {
        private readonly ISharedMemoryReader commandsReader;

        private readonly ISharedMemoryWriter resultsWriter;

        private readonly int timeoutMs;

        private readonly CommandSerializer serializer = new CommandSerializer();

        public SharedMemoryCommandChannel(Guid readerId, TimeSpan timeout, ISharedMemoryFactory buffersFactory)
        {
            if (readerId == Guid.Empty)
            {
                throw new ArgumentException("readerId");
            }
            if (buffersFactory == null)
            {
                throw new ArgumentNullException("buffersFactory");
            }
            // Fractional milliseconds are truncated; the five-second CommandTimeout gives 5000.
            timeoutMs = (int)timeout.TotalMilliseconds;
            // Format N writes the id as 32 hex digits without hyphens; both regions hold one cell
            // of 8192 bytes.
            commandsReader = buffersFactory.OpenReader($"Commands_{readerId:N}", SharedMemoryFileMode.Create, 8192, 1);
            resultsWriter = buffersFactory.OpenWriter($"CommandsResults_{readerId:N}", SharedMemoryFileMode.Create, 8192, 1);
        }

        public void ProcessNextCommand(IStreamRequestHandler commandHandler, CancellationToken cancellationToken)
        {
            if (commandHandler == null)
            {
                throw new ArgumentNullException("commandHandler");
            }
            byte[] requestBytes = ReadCommandBytes(cancellationToken);
            // A payload that deserializes to anything other than a CommandRequest throws
            // InvalidCastException, which CommandListener's loop logs.
            CommandRequest request = (CommandRequest)serializer.Deserialize(requestBytes);
            CommandResponse response = commandHandler.HandleRequest(request);
            byte[] responseBytes = serializer.Serialize(response);
            // The same timeout and token govern both the read and this write.
            resultsWriter.WriteBuffer(responseBytes, 0, responseBytes.Length, timeoutMs, cancellationToken);
        }

        public void Close()
        {
            commandsReader.Dispose();
            resultsWriter.Dispose();
        }

        private byte[] ReadCommandBytes(CancellationToken cancellationToken)
        {
            // The bytes are copied into a managed array so the frame and its view are released
            // before deserialization.
            using (IReferencedFrame frame = commandsReader.ReadFrame(timeoutMs, cancellationToken))
            {
                using (NativeBufferView frameData = frame.GetFrameData())
                {
                    return NativeBufferExtensions.ToByteArray(frameData);
                }
            }
        }
    }
}
