using System;

namespace Capture
{
    /// <summary>
    /// One raw picture: size, pixel bytes (Bpp bits a pixel, Stride bytes a row) and the time it was taken.
    /// </summary>
    public class FrameHeader
    {
        private readonly byte[] _data;

        public FrameHeader(int width, int height, byte[] data, DateTime timestamp, int bpp, int stride)
        {
            Width = width;
            Height = height;
            _data = data;
            Timestamp = timestamp;
            Bpp = bpp;
            Stride = stride;
        }

        public int Width { get; }

        public int Height { get; }

        public DateTime Timestamp { get; }

        public int Bpp { get; }

        public int Stride { get; }

        public int GetWidth() => Width;

        public int GetHeight() => Height;

        public DateTime GetTimestamp() => Timestamp;

        public byte[] GetData() => _data;

        public byte[] GetPixels() => _data;
    }
}
