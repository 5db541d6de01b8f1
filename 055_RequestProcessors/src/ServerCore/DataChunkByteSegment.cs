using Gardalor;
using Gardalor.Common;
using RequestProcessors;

namespace ServerCore
{
    /// <summary>A frame's undecoded bytes over a data chunk (the bytes 014 keeps a frame's data in: a segment of an array).</summary>
    public class DataChunkByteSegment : IPixelBuffer
    {
        private readonly ArchiveKeys.ChunkBytes bytes;

        public DataChunkByteSegment(DataChunk<byte> chunk)
        {
            bytes = new ArchiveKeys.ChunkBytes(chunk.Array, chunk.Offset, chunk.Count);
        }

        public int GetWidth() => bytes.GetWidth();
        public int GetHeight() => bytes.GetHeight();
        public byte[] GetPixels() => bytes.GetPixels();
        public byte this[int index] { get => bytes[index]; set => bytes[index] = value; }
        public IPixelBuffer Clone() => bytes.Clone();
        public IPixelBuffer Crop(int offset, int length) => bytes.Crop(offset, length);
        public IReferencedData CreateReferencedCopy() => this;
        public void Dispose() => bytes.Dispose();
    }
}

namespace RequestProcessors
{
    /// <summary>A frame's undecoded bytes as an array segment (array, first index, length).</summary>
    public static class PixelBufferSegments
    {
        public static byte[] GetArray(this IPixelBuffer buffer) => buffer.GetPixels();
        public static int GetOffset(this IPixelBuffer buffer) => 0;
        public static int GetCount(this IPixelBuffer buffer) => buffer.GetPixels().Length;
    }
}
