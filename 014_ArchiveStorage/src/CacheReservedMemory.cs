using System;
using System.Collections.Concurrent;

namespace ArchiveStorage
{
    /// <summary>
    /// Buffers for serialized chunks. Buffers up to the block size come from a pool of blocks kept
    /// within the total size; larger ones are allocated on their own.
    /// </summary>
    internal sealed class CacheReservedMemory : ArchiveKeys.IChunkAllocator, IDisposable
    {
        private readonly int blockSize;
        private readonly int maxPooled;
        private readonly ConcurrentBag<byte[]> pool = new ConcurrentBag<byte[]>();

        private CacheReservedMemory(long totalSize, long blockSize)
        {
            this.blockSize = (int)Math.Max(1024, blockSize);
            maxPooled = (int)Math.Max(1, totalSize / this.blockSize);
        }

        public static CacheReservedMemory Create1MbOfSize(long totalSize, long blockSize)
        {
            return new CacheReservedMemory(totalSize, blockSize);
        }

        public ArchiveKeys.ChunkBytes CreateReferencedBytes(int length)
        {
            if (length > blockSize)
                return new ArchiveKeys.ChunkBytes(new byte[length], 0, length);
            byte[] block;
            if (!pool.TryTake(out block))
                block = new byte[blockSize];
            return new ArchiveKeys.ChunkBytes(block, 0, length, Return);
        }

        private void Return(byte[] block)
        {
            if (block.Length == blockSize && pool.Count < maxPooled)
                pool.Add(block);
        }

        public void Dispose()
        {
            while (pool.TryTake(out _))
            {
            }
        }
    }
}
