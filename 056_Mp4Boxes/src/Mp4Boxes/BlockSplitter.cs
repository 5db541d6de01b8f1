using System;
using System.Collections.Concurrent;
using System.CodeDom.Compiler;
using System.Linq;

namespace Mp4Boxes
{
    /// <summary>
    /// Cuts an incoming byte stream into whole blocks of blockSize and keeps the leftover bytes in
    /// pending until the next feed.
    /// </summary>
    public class BlockSplitter
    {
        private int blockSize;
        private byte[] pending;
        private byte[] blockBuffer;
        private int pendingLength;

        private readonly ByteBuffer result = new ByteBuffer();

        public BlockSplitter(int blockSize)
        {
            pending = null;
            pendingLength = 0;

            BlockSize = blockSize;
        }

        /// <summary>
        /// Добавляет буфер в блочный буфер.
        /// </summary>
        /// <param name="data">Буфер, содержащий данные для записи.</param>
        /// <returns>Блок данных.</returns>
        public ByteBuffer Feed(byte[] data)
        {
            return FeedRange(data, 0, data.Length);
        }

        /// <summary>
        /// Добавляет последовательность в блочный буфер.
        /// </summary>
        /// <param name="data">Буфер, содержащий данные для записи.</param>
        /// <returns>Блок данных.</returns>
        public ByteBuffer Feed(ArchiveReadContext.ByteBuffer data)
        {
            return FeedRange(data.GetArray(), data.GetOffset(), data.GetCount());
        }

        /// <summary>
        /// Добавляет буфер в блочный буфер.
        /// </summary>
        /// <param name="data">Буфер, содержащий данные для записи.</param>
        /// <param name="offset">Смещение в буфере, в котором начинаются данные для записи.</param>
        /// <param name="count">Количество байтов для записи.</param>
        /// <returns>Блок данных.</returns>
        public ByteBuffer FeedRange(byte[] data, int offset, int count)
        {
            // For example, with blockSize 188, 100 pending bytes and 400 new ones: 500 / 188 gives
            // 2 blocks (376 bytes) and 124 bytes left over.
            var blockCount = (pendingLength + count) / blockSize;

            if (blockCount == 0)
            {
                // Fewer bytes than one block: the input is only stored in pending and null is
                // returned.
                Buffer.BlockCopy(data, offset, pending, pendingLength, count);
                pendingLength += count;

                return null;
            }

            var totalSize = blockCount * blockSize;

            if (blockBuffer == null || blockBuffer.Length < totalSize)
            {
                // The block buffer is only ever enlarged, never shrunk, so it can be reused on
                // later calls.
                blockBuffer = new byte[totalSize];
            }

            if (pendingLength != 0)
            {
                // Pending bytes must go first so the blocks keep the byte order of the stream.
                Buffer.BlockCopy(pending, 0, blockBuffer, 0, pendingLength);
            }

            Buffer.BlockCopy(data, offset, blockBuffer, pendingLength, totalSize - pendingLength);

            // In the example above: 400 - 376 + 100 = 124 leftover bytes.
            var remainder = count - totalSize + pendingLength;

            if (remainder != 0)
            {
                Buffer.BlockCopy(data, offset + totalSize - pendingLength, pending, 0, remainder);
            }

            pendingLength = remainder;

            // The same result instance is re-pointed on each call, so the previous return value
            // becomes invalid.
            result.SetBuffer(blockBuffer);
            result.SetOffset(0);
            result.SetCount(totalSize);

            return result;
        }

        /// <summary>
        /// Добавляет буфер в блочный буфер.
        /// </summary>
        /// <param name="data">Буфер, содержащий данные для записи.</param>
        /// <returns>Массив блоков данных.</returns>
        public ByteBuffer[] FeedAll(byte[] data)
        {
            return FeedRangeAll(data, 0, data.Length);
        }

        /// <summary>
        /// Добавляет последовательность в блочный буфер.
        /// </summary>
        /// <param name="data">Буфер, содержащий данные для записи.</param>
        /// <returns>Массив блоков данных.</returns>
        public ByteBuffer[] FeedAll(ArchiveReadContext.ByteBuffer data)
        {
            return FeedRangeAll(data.GetArray(), data.GetOffset(), data.GetCount());
        }

        /// <summary>
        /// Добавляет буфер в блочный буфер.
        /// </summary>
        /// <param name="data">Буфер, содержащий данные для записи.</param>
        /// <param name="offset">Смещение в буфере, в котором начинаются данные для записи.</param>
        /// <param name="count">Количество байтов для записи.</param>
        /// <returns>Массив блоков данных.</returns>
        public ByteBuffer[] FeedRangeAll(byte[] data, int offset, int count)
        {
            var blockCount = (pendingLength + count) / blockSize;

            if (blockCount == 0)
            {
                Buffer.BlockCopy(data, offset, pending, pendingLength, count);
                pendingLength += count;

                return null;
            }

            // Each block is returned separately; blocks with no pending bytes point into the
            // caller's array without copying.
            var blocks = new ByteBuffer[blockCount];
            var end = offset + count;

            for (var index = 0; index < blockCount; index++)
            {
                if (pendingLength != 0)
                {
                    if (blockBuffer == null || blockBuffer.Length < blockSize)
                    {
                        // A block that uses pending bytes lives in the shared blockBuffer, so its
                        // contents are only valid until the next feed.
                        blockBuffer = new byte[blockSize];
                    }

                    Buffer.BlockCopy(pending, 0, blockBuffer, 0, pendingLength);

                    // Only the first block can include pending bytes; pendingLength is set to zero
                    // right after this copy.
                    var copyLength = blockSize - pendingLength;
                    Buffer.BlockCopy(data, offset, blockBuffer, pendingLength, copyLength);

                    pendingLength = 0;
                    offset = offset + copyLength;

                    blocks[index] = new ByteBuffer(blockBuffer, 0, blockSize);
                }
                else
                {
                    blocks[index] = new ByteBuffer(data, offset, blockSize);
                    offset = offset + blockSize;
                }
            }

            var remainder = end - offset;

            if (remainder != 0)
            {
                Buffer.BlockCopy(data, offset, pending, 0, remainder);
            }

            pendingLength = remainder;

            return blocks;
        }

        /// <summary>
        /// Сбрасывает состояние.
        /// </summary>
        public void Reset()
        {
            pendingLength = 0;
        }

        /// <summary>
        /// Размер блока данных.
        /// </summary>
        public int BlockSize
        {
            get
            {
                return blockSize;
            }
            set
            {
                if (blockSize == value)
                {
                    return;
                }

                blockSize = value;

                // Resizing keeps at most the first blockSize pending bytes; pendingLength is left
                // as it was.
                var newPending = new byte[blockSize];

                if (pending != null)
                {
                    Buffer.BlockCopy(pending, 0, newPending, 0, Math.Min(blockSize, pendingLength));
                }

                pending = newPending;
            }
        }
    }
}
