/*
 * Serializable holder for H.264 sequence and picture parameter set bytes. hexBinary makes
 * XmlSerializer write each array as hex text instead of the default base64.
 */
using System.Xml.Serialization;

namespace Mp4Boxes
{
    public class H264ParameterSets
    {
        private byte[] sps;
        private byte[] pps;
        [XmlElement(DataType = "hexBinary")]
        public byte[] Sps
        {
            get { return sps; }
            set { sps = value; }
        }

        [XmlElement(DataType = "hexBinary")]
        public byte[] Pps
        {
            get { return pps; }
            set { pps = value; }
        }

        public H264ParameterSets()
        {
        }

        public H264ParameterSets(byte[] spsData, byte[] ppsData)
        {
            Sps = spsData;
            Pps = ppsData;
        }
    }
}
