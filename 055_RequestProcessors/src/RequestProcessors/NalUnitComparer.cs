using System;
using System.Text;
using Gardalor;
using Gardalor.Common;

namespace RequestProcessors
{
    /// <summary>
    /// Byte helpers of the media code: whether two NAL units (parameter sets) hold the same bytes,
    /// base64 text to bytes, and bytes as an undecoded frame buffer.
    /// </summary>
    internal static class NalUnitComparer
    {
        public static bool AreEqual(ByteSegment a, ByteSegment b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a == null || b == null || a.Count != b.Count)
                return false;
            for (int i = 0; i < a.Count; i++)
                if (a[i] != b[i])
                    return false;
            return true;
        }

        /// <summary>Bytes that carry base64 text, decoded (as a frame buffer).</summary>
        public static IPixelBuffer DecodeBase64(byte[] base64Text) => WrapBytes(Convert.FromBase64String(Encoding.ASCII.GetString(base64Text)));

        public static IPixelBuffer WrapBytes(byte[] data) => new ByteBuffer(data, 0, data.Length);

        /// <summary>Undecoded frame bytes as a pixel buffer (width and height unknown: 0).</summary>
        private sealed class ByteBuffer : IPixelBuffer
        {
            private readonly byte[] data;
            private readonly int offset;
            private readonly int length;

            public ByteBuffer(byte[] data, int offset, int length)
            {
                this.data = data;
                this.offset = offset;
                this.length = length;
            }

            public int GetWidth() => 0;
            public int GetHeight() => 0;

            public byte[] GetPixels()
            {
                var copy = new byte[length];
                Buffer.BlockCopy(data, offset, copy, 0, length);
                return copy;
            }

            public byte this[int index]
            {
                get => data[offset + index];
                set => data[offset + index] = value;
            }

            public IPixelBuffer Clone() => new ByteBuffer(GetPixels(), 0, length);
            public IPixelBuffer Crop(int cropOffset, int cropLength) => new ByteBuffer(data, offset + cropOffset, cropLength);
            public IReferencedData CreateReferencedCopy() => new ByteBuffer(data, offset, length);

            public void Dispose()
            {
            }
        }
    }
}
