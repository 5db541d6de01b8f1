using System;
using BufferContracts;

namespace ImageMath
{
    /// <summary>A picture buffer: rows of Stride bytes.</summary>
    public class ImageBuffer
    {
        public readonly int Stride;
        public readonly byte[] Data;

        public ImageBuffer(int stride, byte[] data)
        {
            Stride = stride;
            Data = data;
        }
    }

    /// <summary>A part of an array (from an offset on) handed to code that reads it in place.</summary>
    public class PinnedBuffer<T>
    {
        private readonly T[] array;
        private readonly int offset;

        public PinnedBuffer(T[] array, int offset = 0)
        {
            this.array = array;
            this.offset = offset;
        }

        public T[] GetArray() => array;
        public int GetOffset() => offset;
        public int GetLength() => array.Length - offset;

        public void SetItem(int index, T value)
        {
            array[offset + index] = value;
        }
    }
}

namespace Contracts
{
    /// <summary>Undecoded bytes held in a pinned buffer.</summary>
    public class ByteArrayData : UndecodedData, Gardalor.Common.IPixelBuffer
    {
        public ByteArrayData(ImageMath.PinnedBuffer<byte> buffer) : base(buffer.GetArray(), buffer.GetOffset(), buffer.GetLength())
        {
        }

        public ByteArrayData(byte[] data) : base(data)
        {
        }

        /// <summary>As a frame's pixel buffer: one row of the bytes.</summary>
        public int GetWidth() => Length;
        public int GetHeight() => 1;
        public byte[] GetPixels() => Offset == 0 && Length == UnSafeBuffer.Length ? UnSafeBuffer : ToArray();
        byte Gardalor.Common.IPixelBuffer.this[int index] { get => UnSafeBuffer[Offset + index]; set => UnSafeBuffer[Offset + index] = value; }
        public Gardalor.Common.IPixelBuffer Clone() => new ByteArrayData(ToArray());
        public Gardalor.Common.IPixelBuffer Crop(int offset, int length)
        {
            var part = new byte[length];
            Buffer.BlockCopy(UnSafeBuffer, Offset + offset, part, 0, length);
            return new ByteArrayData(part);
        }
        public Gardalor.IReferencedData CreateReferencedCopy() => this;
        public void Dispose()
        {
        }
    }

    /// <summary>Raw (planar YUV 4:2:0) data cut from packed 24-bit pictures.</summary>
    public static partial class ArraySlicer
    {
        /// <summary>The planar YUV 4:2:0 picture of a 24-bit BGR picture (rows of ImageMath.GetStride(width, 24) bytes).</summary>
        public static byte[] Slice(byte[] bgr, int width, int height)
        {
            byte[] raw = new byte[width * height + 2 * ((width + 1) / 2) * ((height + 1) / 2)];
            ToRawData(bgr, width, height, raw);
            return raw;
        }

        /// <summary>Writes the planes Y, U, V (BT.601) of a 24-bit BGR picture into target.</summary>
        public static void ToRawData(byte[] bgr, int width, int height, byte[] target)
        {
            int stride = ImageMath.ImageMath.GetStride(width, 24);
            int cw = (width + 1) / 2, ch = (height + 1) / 2, u = width * height, v = u + cw * ch;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int o = y * stride + x * 3;
                    int b = bgr[o], g = bgr[o + 1], r = bgr[o + 2];
                    target[y * width + x] = (byte)(((66 * r + 129 * g + 25 * b + 128) >> 8) + 16);
                    if ((x & 1) == 0 && (y & 1) == 0)
                    {
                        int c = (y / 2) * cw + x / 2;
                        target[u + c] = (byte)(((-38 * r - 74 * g + 112 * b + 128) >> 8) + 128);
                        target[v + c] = (byte)(((112 * r - 94 * g - 18 * b + 128) >> 8) + 128);
                    }
                }
            }
        }
    }
}

namespace FrameDecoding
{
    /// <summary>A picture could not be scaled.</summary>
    public class ScaleBitmapException : Exception
    {
        public ScaleBitmapException() : base("The bitmap could not be scaled.")
        {
        }
    }
}
