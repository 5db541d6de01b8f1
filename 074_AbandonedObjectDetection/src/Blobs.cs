namespace AbandonedObjectDetection
{
    // The blob box BlobDetector builds (Position/Extent, relative to the frame), which the
    // detector reads.
    internal struct Position
    {
        public float X;

        public float Y;
    }

    internal struct Extent
    {
        public float Width;

        public float Height;
    }

    internal struct BoundingBox
    {
        public Position Position;

        public Extent Extent;
    }

    /// <summary>
    /// A grid cell of the blob flood fill.
    /// </summary>
    internal struct GridCell
    {
        public short X;

        public short Y;
    }

    /// <summary>
    /// A gray image of the brick pipeline (one byte a pixel).
    /// </summary>
    internal class BrickImage
    {
        public BrickImage(int width, int height, byte[] pixels)
        {
            Width = width;
            Height = height;
            Pixels = pixels;
        }

        public int Width { get; }

        public int Height { get; }

        public byte[] Pixels { get; }
    }
}
