/*
 * MxPEG codec settings with no data of their own.
 */
using System.Xml.Serialization;

namespace Mp4Boxes
{
    public class MxpegSettings : CodecSettings
    {
        public MxpegSettings()
        {
        }
    }
}
