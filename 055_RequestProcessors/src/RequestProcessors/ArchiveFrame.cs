/*
 * Immutable holder for one decoded archive frame: its bytes, timestamp, width and height.
 * GetFrameBytes returns the same array that was passed to the constructor, so changes to it are
 * shared.
 */
using System;

namespace RequestProcessors
{
    public class ArchiveFrame
    {
        readonly byte[] frameBytes;
        readonly int width;
        readonly int height;

        public ArchiveFrame(byte[] bytes, DateTime timestamp, int width, int height)
        {
            frameBytes = bytes;
            Timestamp = timestamp;
            this.width = width;
            this.height = height;
        }

        public byte[] GetFrameBytes() => frameBytes;
        
        public DateTime Timestamp { get; }
        public int GetWidth() => width;
        
        public int GetHeight() => height;
    }
}
