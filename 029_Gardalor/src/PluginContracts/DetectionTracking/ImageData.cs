using System;
using Gardalor.Common;

namespace AnalyseTools.Entities
{
    /// <summary>
    /// A BGR picture handed to the analyst; it is a FrameData, so the inference parts take it as it is.
    /// </summary>
    public class ImageData : FrameData
    {
        public ImageData(int width, int height, byte[] data, DateTime timestamp, int bitsPerPixel = 24, int stride = 0)
            : base(width, height, data, timestamp, bitsPerPixel, stride)
        {
        }

        public byte[] Data => GetPixelData();

        public int Width => GetWidth();

        public int Height => GetHeight();

        public int Stride => GetStride();

        public DateTime Timestamp => GetTimestamp();

        public static ImageData From(FrameData frame)
        {
            return frame as ImageData ?? new ImageData(frame.GetWidth(), frame.GetHeight(), frame.GetPixelData(), frame.GetTimestamp(), frame.GetBitsPerPixel(), frame.GetStride());
        }
    }
}
