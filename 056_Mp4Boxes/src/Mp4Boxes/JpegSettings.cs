/*
 * JPEG codec settings holding a frame width and height, both zero after the parameterless
 * constructor.
 */
using System.Xml.Serialization;

namespace Mp4Boxes
{
    public class JpegSettings : CodecSettings
    {
        public int Width;
        public int Height;

        public JpegSettings()
        {
        }

        public JpegSettings(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }
}
