/*
 * Read-only holder for one captured frame region: its pixel buffer, size, row stride, analysis
 * instance id, analyzed zone and timestamp, each exposed through its own getter.
 */
using System;
using System.Windows;

namespace ColorTools
{
    public class FrameSnapshot
    {
        private readonly int _width;
        private readonly int _height;
        /// <summary>
        /// The constructor keeps the array it is given, and GetData returns that same reference, so
        /// a write through any holder is seen by all of them.
        /// </summary>
        private readonly byte[] _data;
        private readonly int _stride;
        private readonly Guid _id;
        private readonly Rect _bounds;
        private readonly DateTime _timestamp;

        public int GetWidth()
        {
            return _width;
        }

        public int GetHeight()
        {
            return _height;
        }

        public byte[] GetData()
        {
            return _data;
        }

        public int GetStride()
        {
            return _stride;
        }

        public Guid GetId()
        {
            return _id;
        }

        public Rect GetBounds()
        {
            return _bounds;
        }

        public DateTime GetTimestamp()
        {
            return _timestamp;
        }

        /// <summary>
        /// bytesPerPixel is not stored and only sets the stride, which assumes rows have no
        /// padding: width 640 at 3 bytes per pixel gives 1920.
        /// </summary>
        public FrameSnapshot(DateTime timestamp, Guid analysisinstanceId, Rect analyzedZoneRect, int width, int height, byte[] bytes, int bytesPerPixel)
        {
            _width = width;
            _height = height;
            _data = bytes;
            // The stride is the row length in bytes: width times bytes per pixel.
            _stride = width * bytesPerPixel;
            _id = analysisinstanceId;
            _bounds = analyzedZoneRect;
            _timestamp = timestamp;
        }
    }
}
