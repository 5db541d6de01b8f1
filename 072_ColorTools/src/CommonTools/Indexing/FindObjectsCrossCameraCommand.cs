/*
 * Serializable command that carries one full frame as plain fields rather than as a PixelImage,
 * and rebuilds the image each time FullFrame is read.
 */
using System;
using SerializationMarkers;

namespace CommonTools.Indexing
{
    [Serializable]
    [ProtocolMessage]
    [ArchiveMarker]
    public class FindObjectsCrossCameraCommand
    {
        private readonly int _width;

        private readonly int _height;
        private readonly int _stride;
        private readonly int _bitsPerPixel;
        private readonly byte[] _bytes;
        private readonly DateTime _timestamp;

        public PixelImage FullFrame
        {
            get { return new PixelImage(_width, _height, _bytes, _timestamp, _bitsPerPixel, _stride); }
        }

        /// <summary>
        /// Copies each PixelImage property into a field; the FullFrame getter passes them back in
        /// the constructor's order: width, height, bytes, timestamp, bits per pixel, stride.
        /// </summary>
        public FindObjectsCrossCameraCommand(PixelImage fullFrame)
        {
            _width = fullFrame.GetWidth();
            _height = fullFrame.GetHeight();
            _stride = fullFrame.GetStride();
            _bitsPerPixel = fullFrame.GetBitsPerPixel();
            _bytes = fullFrame.GetBytes();
            _timestamp = fullFrame.GetTimestamp();
        }
    }
}
