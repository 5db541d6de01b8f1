/*
 * MPEG-4 Part 2 codec settings carrying optional extra data bytes, serialized as hex text.
 */
using System.Xml.Serialization;

namespace Mp4Boxes
{
    public class Mpeg4Settings : CodecSettings
    {
        [XmlElement(DataType = "hexBinary")]
        public byte[] ExtraData;

        public Mpeg4Settings()
        {
        }

        public Mpeg4Settings(byte[] extraData)
        {
            ExtraData = extraData;
        }
    }
}
