using System;
using Gardalor;
using Gardalor.Common;

namespace ArchiveKeys
{
    /// <summary>
    /// The bytes of a stored frame (or of a link record): a segment of an array. It serves as the
    /// frame's undecoded data, so a frame read back from the archive carries it.
    /// </summary>
    public sealed class ChunkBytes : IPixelBuffer
    {
        private readonly byte[] array;
        private readonly int offset;
        private readonly int count;
        private Action<byte[]> release;

        public ChunkBytes(byte[] array)
            : this(array, 0, array?.Length ?? 0)
        {
        }

        /// <summary>
        /// A segment of a pooled buffer; release gives the buffer back when the bytes are disposed.
        /// </summary>
        public ChunkBytes(byte[] array, int offset, int count, Action<byte[]> release)
            : this(array, offset, count)
        {
            this.release = release;
        }

        public ChunkBytes(byte[] array, int offset, int count)
        {
            this.array = array ?? throw new ArgumentNullException(nameof(array));
            if (offset < 0 || count < 0 || offset + count > array.Length)
                throw new ArgumentOutOfRangeException(nameof(count));
            this.offset = offset;
            this.count = count;
        }

        public byte[] GetArray() => array;

        public byte[] GetBuffer() => array;

        public int GetOffset() => offset;

        public int GetCount() => count;

        public int GetLength() => count;

        public byte[] Buffer() => array;

        public int Offset() => offset;

        public int Length() => count;

        public byte[] ToArray()
        {
            var copy = new byte[count];
            System.Buffer.BlockCopy(array, offset, copy, 0, count);
            return copy;
        }

        public int GetWidth() => count;

        public int GetHeight() => 1;

        public byte[] GetPixels() => offset == 0 && count == array.Length ? array : ToArray();

        public byte this[int index]
        {
            get => array[offset + index];
            set => array[offset + index] = value;
        }

        public IPixelBuffer Clone() => new ChunkBytes(ToArray());

        public IPixelBuffer Crop(int start, int length) => new ChunkBytes(array, offset + start, length);

        public IReferencedData CreateReferencedCopy() => this;

        public void Dispose()
        {
            var giveBack = release;
            release = null;
            giveBack?.Invoke(array);
        }
    }
}
