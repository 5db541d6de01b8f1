using System;
using Gardalor.Common;

namespace SerializationMarkers
{
    /// <summary>
    /// A frame of packed pixel rows: the base FrameData, with its values also as properties.
    /// </summary>
    [Serializable]
    public class PixelImage : FrameData
    {
        public PixelImage(int width, int height, byte[] data, DateTime timestamp, int bitsPerPixel = 24, int stride = 0)
            : base(width, height, data, timestamp, bitsPerPixel, stride)
        {
        }

        public int Width => GetWidth();
        public int Height => GetHeight();
        public byte[] Data => GetPixelData();
        public int Stride => GetStride();
        public int BitsPerPixel => GetBitsPerPixel();
        public DateTime Timestamp => GetTimestamp();

        public byte[] GetBytes()
        {
            return GetPixelData();
        }
    }
}
