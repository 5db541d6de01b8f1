using System;
using System.Collections.Generic;
using System.Threading;

namespace ServerCore
{
    /// <summary>
    /// Cuts a serialized frame into datagrams of at most the packet size, each with a 20-byte header of int32:
    /// sequence id (one per frame), chunk count, chunk number, whole frame length, this chunk's data length.
    /// </summary>
    public class FramePacketizer
    {
        public const int HeaderSize = 20;
        private readonly BufferPool pool;
        private readonly int packetSize;
        private int sequenceId;

        public FramePacketizer(BufferPool pool, int packetSize)
        {
            this.pool = pool;
            this.packetSize = packetSize;
        }

        public List<Packet> Packetize(byte[] frame)
        {
            var chunk = packetSize - HeaderSize;
            var count = Math.Max(1, (frame.Length + chunk - 1) / chunk);
            var sequence = Interlocked.Increment(ref sequenceId);
            var packets = new List<Packet>(count);
            for (int i = 0; i < count; i++)
            {
                var length = Math.Min(chunk, frame.Length - i * chunk);
                var buffer = pool.Rent(packetSize);
                int offset = 0;
                foreach (var value in new[] { sequence, count, i, frame.Length, length })
                {
                    Array.Copy(BitConverter.GetBytes(value), 0, buffer, offset, 4);
                    offset += 4;
                }
                Array.Copy(frame, i * chunk, buffer, HeaderSize, length);
                packets.Add(new Packet(pool, buffer, HeaderSize + length));
            }
            return packets;
        }

        /// <summary>A datagram in a pooled buffer; Dispose gives the buffer back.</summary>
        public class Packet : IDisposable
        {
            private readonly BufferPool pool;
            private byte[] buffer;
            private readonly int count;

            public Packet(BufferPool pool, byte[] buffer, int count)
            {
                this.pool = pool;
                this.buffer = buffer;
                this.count = count;
            }

            public byte[] GetBuffer() => buffer;
            public int GetOffset() => 0;
            public int GetCount() => count;

            public void Dispose()
            {
                if (buffer != null)
                    pool.Return(buffer);
                buffer = null;
            }
        }
    }

    /// <summary>Reuses byte buffers up to a total size (CreateAllocator(total, largest buffer)); beyond it new ones are made.</summary>
    public class BufferPool
    {
        private readonly System.Collections.Concurrent.ConcurrentBag<byte[]> free = new System.Collections.Concurrent.ConcurrentBag<byte[]>();
        private readonly long totalSize;
        private readonly int maxBufferSize;

        private BufferPool(long totalSize, int maxBufferSize)
        {
            this.totalSize = totalSize;
            this.maxBufferSize = maxBufferSize;
        }

        public static BufferPool CreateAllocator(long totalSize, int maxBufferSize) => new BufferPool(totalSize, maxBufferSize);

        public byte[] Rent(int size)
        {
            if (size > maxBufferSize)
                throw new ArgumentOutOfRangeException(nameof(size));
            return free.TryTake(out var buffer) && buffer.Length >= size ? buffer : new byte[size];
        }

        public void Return(byte[] buffer)
        {
            if ((long)free.Count * buffer.Length < totalSize)
                free.Add(buffer);
        }
    }
}
