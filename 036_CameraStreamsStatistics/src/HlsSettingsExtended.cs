/*
 * Two immutable holders that are set only through their constructors. VideoParameters carries
 * picture size and crop margins, and FrameData carries a buffer with its position, size, flags and
 * length. HlsChannelRequest bundles one of each.
 */
namespace CameraStreamsStatistics
{
    /// <summary>
    /// Настройки упаковщика HLS
    /// </summary>
    internal class VideoParameters
    {
        public readonly int Width;

        public readonly int Height;

        public readonly int CropLeft;

        public readonly int CropRight;

        public readonly int CropTop;

        public readonly int CropBottom;

        public VideoParameters(int width, int height, int cropLeft, int cropRight, int cropTop, int cropBottom)
        {
            Width = width;
            Height = height;
            CropLeft = cropLeft;
            CropRight = cropRight;
            CropTop = cropTop;
            CropBottom = cropBottom;
        }
    }

    /// <summary>
    /// Динамические данные атомов
    /// </summary>
    internal class FrameData
    {
        public readonly byte[] Buffer;

        public readonly int Position;

        public readonly int Size;

        public readonly int Flags;

        public readonly int Length;

        /// <summary>
        /// The buffer reference is stored as passed, so later changes by the caller show through
        /// Buffer.
        /// </summary>
        public FrameData(byte[] buffer, int position, int size, int flags, int length)
        {
            Buffer = buffer;
            Position = position;
            Size = size;
            Flags = flags;
            Length = length;
        }
    }
}
