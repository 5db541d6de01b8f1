/*
 * Carries one video frame found in the archive: its raw pixel bytes with their layout numbers and
 * an optional capture time. The byte array is kept by reference, so callers share its contents.
 */
using System;
using Gardalor.Common;

namespace Gardalor.Archiving
{
    [Serializable]
    [SerializationMarker]
    public class ArchiveFoundVideoFrame
    {
        public readonly int Width;

        public readonly int Height;

        public readonly int Stride;

        public readonly int Format;

        public readonly byte[] Bytes;

        public readonly DateTime? FrameTime;

        public ArchiveFoundVideoFrame(int width, int height, int stride, int format, byte[] bytes, DateTime? frameTime)
        {
            Width = width;
            Height = height;
            Stride = stride;
            Format = format;
            Bytes = bytes;
            FrameTime = frameTime;
        }
    }
}
