using System;
using System.Collections.Generic;

namespace BufferContracts
{
    /// <summary>
    /// A pool of reusable decoding buffers shared by the frames of one decoding system; it keeps at
    /// most <see cref="Count"/> free items.
    /// </summary>
    public class DataBuffers<T> where T : class
    {
        private readonly Stack<T> free = new Stack<T>();

        public DataBuffers(int count)
        {
            Count = count;
        }

        public int Count { get; private set; }

        public void ChangeBuffersCount(int count)
        {
            lock (free)
            {
                Count = count;
                while (free.Count > count)
                    free.Pop();
            }
        }

        public void ClearBuffers()
        {
            lock (free)
                free.Clear();
        }

        internal T Take()
        {
            lock (free)
                return free.Count > 0 ? free.Pop() : null;
        }

        internal void Return(T item)
        {
            lock (free)
                if (item != null && free.Count < Count)
                    free.Push(item);
        }
    }

    public class BytesBuffers : DataBuffers<byte[]>
    {
        public BytesBuffers(int count) : base(count)
        {
        }
    }

    /// <summary>
    /// The buffer one frame holds from a pool: Acquire gives the frame's item (or a free one, or
    /// null when the pool has none), Update keeps what the decoder filled, Dispose gives it back.
    /// </summary>
    public class ItemDataBuffer<T> : IDisposable where T : class
    {
        private readonly DataBuffers<T> pool;
        private T item;

        public ItemDataBuffer(DataBuffers<T> pool)
        {
            this.pool = pool;
        }

        public T Acquire()
        {
            lock (this)
                return item ?? (item = pool?.Take());
        }

        public void Update(T value)
        {
            lock (this)
                item = value;
        }

        public void Dispose()
        {
            T released;
            lock (this)
            {
                released = item;
                item = null;
            }
            pool?.Return(released);
        }
    }

    /// <summary>A decoded picture as plain bytes: size, data, time, bits per pixel and stride.</summary>
    public class FrameBuffer
    {
        private readonly int width;
        private readonly int height;
        private readonly byte[] data;
        private readonly DateTime time;
        private readonly int bitsPerPixel;
        private readonly int stride;

        public FrameBuffer(int width, int height, byte[] data, DateTime time, int bitsPerPixel, int stride)
        {
            this.width = width;
            this.height = height;
            this.data = data;
            this.time = time;
            this.bitsPerPixel = bitsPerPixel;
            this.stride = stride;
        }

        public int GetWidth() => width;
        public int GetHeight() => height;
        public byte[] GetData() => data;
        public DateTime GetTime() => time;
        public int GetBitsPerPixel() => bitsPerPixel;
        public int GetStride() => stride;
    }
}

namespace Contracts
{
    /// <summary>An object that logs through its own logger with its own line prefix.</summary>
    public interface ILoggable
    {
        Logger LoggerInstance { get; }

        string GetFormattedLogStr(string msg);
    }

    /// <summary>A frame whose decoding steps run on demand.</summary>
    public interface IFrameDecoding
    {
    }
}

namespace FrameDecoding
{
    /// <summary>A frame that cannot be decoded as its contents say.</summary>
    public class FrameException : Exception
    {
        public FrameException(string message) : base(message)
        {
        }
    }

    /// <summary>Writes the errors of an object to its own logger, with its own line prefix.</summary>
    public static class ErrorHandler
    {
        public static void WriteError(Contracts.ILoggable source, Exception exception, string message)
        {
            source.LoggerInstance.Error(exception, source.GetFormattedLogStr(message));
        }
    }
}

namespace BufferContracts
{
    public static class PixelBufferExtensions
    {
        /// <summary>The bytes of a raw frame as the decoders' undecoded data (not copied).</summary>
        public static UndecodedData ToUndecodedData(this Gardalor.Common.IPixelBuffer buffer)
        {
            return buffer == null ? null : new UndecodedData(buffer.GetPixels());
        }
    }
}
