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

    /// <summary>
    /// A picture with the mask of its valid pixels (or blocks).
    /// </summary>
    public class FrameData
    {
        public FrameHeader Header { get; set; }

        public bool[] Mask { get; set; }
    }

    /// <summary>
    /// The channel's motion detector output: Cells[row, column] is non-zero where there was motion.
    /// </summary>
    public class MotionGrid
    {
        public MotionGrid(byte[,] cells)
        {
            Cells = cells;
        }

        public byte[,] Cells { get; }

        public int Rows => Cells.GetLength(0);

        public int Columns => Cells.GetLength(1);
    }
}

namespace ImageTampering.Detection
{
    /// <summary>
    /// What a detector computes from one frame before deciding.
    /// </summary>
    public abstract class DetectorFrame
    {
    }
}
