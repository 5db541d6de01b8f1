using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using BufferContracts;
using Gardalor.Common;
using Gardalor.Decoders.DecodingServer.ClientSide.DecodingClient.RawFramesWriting;
using Gardalor.Decoders.DecodingServer.Common.Serializing;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;

namespace Gardalor
{
    /// <summary>A queue that takes items from a producer (raw frames from a provider).</summary>
    public interface IQueueWriter<T>
    {
        void Enqueue(T item);

        bool IsDisposed { get; }
    }
}

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>Raw frames of one source, handed to every attached queue.</summary>
    public interface IRawFramesProvider
    {
        Guid SourceId { get; }

        void AttachFrameQueue(ChannelStreamTypes channelStreamType, Guid queueId, IQueueWriter<FrameRef> frameQueue);

        void DetachFrameQueue(ChannelStreamTypes channelStreamType, Guid queueId);
    }

}

namespace Contracts
{
    /// <summary>The raw-frame providers of the program that embeds the decoding server.</summary>
    public interface IRawFramesProviderSource : SupportServices.IRawFramesCache
    {
    }
}

namespace SupportServices
{
    public interface IRawFramesCache
    {
        /// <summary>The provider of the source, or null when this program has none.</summary>
        IRawFramesProvider GetProvider(Guid sourceId);
    }
}

namespace Gardalor.Decoders.DecodingServer.Common.Serializing
{
    class RawFrameSerializerException : Exception
    {
        public RawFrameSerializerException(string message, Exception inner = null) : base(message, inner)
        {
        }
    }
}

namespace Gardalor.DecodingServer.Exceptions
{
    class RawFrameReaderException : Exception
    {
        public RawFrameReaderException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}

namespace FrameDecoding
{
    /// <summary>
    /// Where deserialized frame data is kept: buffers of at most BufferSize bytes, allocated in
    /// whole blocks of BlockSize bytes.
    /// </summary>
    class MemoryLayout : IPixelBufferFactory
    {
        public long BufferSize { get; }

        public int BlockSize { get; }

        public MemoryLayout(long bufferSize, int blockSize)
        {
            BufferSize = bufferSize;
            BlockSize = blockSize;
        }

        public IPixelBuffer Create(int size)
        {
            if (size > BufferSize)
            {
                throw new ArgumentOutOfRangeException(nameof(size), size, "Larger than the frame buffer");
            }
            return ArrayConverter.CreateWithoutCopy(new byte[size]);
        }

        public IPixelBuffer CreateFrom(byte[] data)
        {
            return CreateFrom(data, 0, data.Length);
        }

        public IPixelBuffer CreateFrom(byte[] data, int offset, int length)
        {
            IPixelBuffer buffer = Create(length);
            Buffer.BlockCopy(data, offset, buffer.GetPixels(), 0, length);
            return buffer;
        }

        public void Dispose()
        {
        }
    }

    static class MemoryLayoutFactory
    {
        public static MemoryLayout Create(long bufferSize, int blockSize)
        {
            return new MemoryLayout(bufferSize, blockSize);
        }
    }

    /// <summary>
    /// A raw frame with the frames it depends on, as bytes for shared memory: the source id, the
    /// count, then per frame the serialized wrapper, its received time, its additional data and its
    /// undecoded bytes (the last two are not part of the wrapper's own serialization).
    /// </summary>
    class RawFrameSerializer
    {
        private readonly MemoryLayout layout;
        private readonly BinaryFormatter formatter = new BinaryFormatter();

        public RawFrameSerializer(MemoryLayout layout)
        {
            this.layout = layout ?? throw new ArgumentNullException(nameof(layout));
        }

        /// <summary>Writes the frame into buffer (grown when too small) and returns the byte count.</summary>
        public int Serialize(FrameRef frame, ref byte[] buffer)
        {
            try
            {
                using (MemoryStream stream = new MemoryStream())
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(frame.SrcId.ToByteArray());
                    writer.Write(frame.FrameWithDepends.Length);
                    foreach (RawFrameWrapper wrapper in frame.FrameWithDepends)
                    {
                        using (MemoryStream wrapperBytes = new MemoryStream())
                        {
                            formatter.Serialize(wrapperBytes, wrapper);
                            WriteBytes(writer, wrapperBytes.ToArray());
                        }
                        writer.Write(wrapper.ReceivedTime.ToBinary());
                        WriteBytes(writer, wrapper.GetAdditionalData());
                        WriteBytes(writer, wrapper.Frame?.UndecodedRefData?.GetPixels());
                    }
                    writer.Flush();
                    int size = (int)stream.Length;
                    if (size > layout.BufferSize)
                    {
                        throw new RawFrameSerializerException("The frame is larger than the frame buffer: " + size);
                    }
                    if (buffer == null || buffer.Length < size)
                    {
                        buffer = new byte[size];
                    }
                    Buffer.BlockCopy(stream.GetBuffer(), 0, buffer, 0, size);
                    return size;
                }
            }
            catch (RawFrameSerializerException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new RawFrameSerializerException("The raw frame cannot be serialized", exception);
            }
        }

        public FrameRef Deserialize(NativeBufferBase buffer)
        {
            try
            {
                using (BinaryReader reader = new BinaryReader(new MemoryStream(buffer.ToByteArray())))
                {
                    Guid sourceId = new Guid(reader.ReadBytes(16));
                    RawFrameWrapper[] frames = new RawFrameWrapper[reader.ReadInt32()];
                    for (int i = 0; i < frames.Length; i++)
                    {
                        RawFrameWrapper wrapper;
                        using (MemoryStream wrapperBytes = new MemoryStream(ReadBytes(reader)))
                        {
                            wrapper = (RawFrameWrapper)formatter.Deserialize(wrapperBytes);
                        }
                        wrapper.ReceivedTime = DateTime.FromBinary(reader.ReadInt64());
                        byte[] additional = ReadBytes(reader);
                        if (additional != null)
                        {
                            wrapper.SetAdditionalData(additional);
                        }
                        byte[] data = ReadBytes(reader);
                        if (data != null && wrapper.Frame != null)
                        {
                            wrapper.Frame.UndecodedRefData = layout.CreateFrom(data);
                        }
                        frames[i] = wrapper;
                    }
                    return new FrameRef(frames, sourceId);
                }
            }
            catch (Exception exception)
            {
                throw new RawFrameSerializerException("The raw frame cannot be read", exception);
            }
        }

        private static void WriteBytes(BinaryWriter writer, byte[] bytes)
        {
            writer.Write(bytes == null ? -1 : bytes.Length);
            if (bytes != null)
            {
                writer.Write(bytes);
            }
        }

        private static byte[] ReadBytes(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            return length < 0 ? null : reader.ReadBytes(length);
        }
    }

    partial class RawFrameWriter
    {
        /// <summary>Puts one raw frame into the next free slot for the decoding server.</summary>
        public void WriteFrame(FrameRef frame, CancellationToken cancellation)
        {
            try
            {
                int size = pool.Serialize(frame, ref buffer);
                tuning.WriteBuffer(buffer, 0, size, timeout, cancellation);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new RawFrameWriterException("The raw frame was not written", exception);
            }
        }
    }

    partial class SharedMemoryRawFramesProvider
    {
        FrameRef ReadFrame(CancellationToken cancellation)
        {
            using (IReferencedFrame frame = _reader.ReadFrame(_readTimeoutMs, cancellation))
            using (NativeBufferView data = frame.GetFrameData())
            {
                return DeserializeFrame(data);
            }
        }
    }
}
