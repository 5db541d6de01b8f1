/*
 * MJPEG codec settings with no data of their own.
 */
using System.Xml.Serialization;

namespace Mp4Boxes
{
    public class MjpegSettings : CodecSettings
    {
        public MjpegSettings()
        {
        }
    }
}
