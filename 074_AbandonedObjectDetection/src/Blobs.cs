namespace AbandonedObjectDetection
{
    // The blob box BlobDetector builds (Position/Extent, relative to the frame) is the one
    // the detector reads under its other member names (vULmmU45rOV.Ha9mmemU8Qd ...).
    internal struct Position
    {
        public float X;

        public float Y;

        public float Ha9mmemU8Qd => X;

        public float fdCmmisCrIF => Y;
    }

    internal struct Extent
    {
        public float Width;

        public float Height;

        public float w0EmmgBTwqh => Width;

        public float yj5mmMa50wi => Height;
    }

    internal struct BoundingBox
    {
        public Position Position;

        public Extent Extent;

        public Position vULmmU45rOV => Position;

        public Extent Q21mmC8jPjT => Extent;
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
