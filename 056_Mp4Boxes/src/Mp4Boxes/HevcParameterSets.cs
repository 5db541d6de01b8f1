/*
 * Serializable holder for HEVC video, sequence and picture parameter set bytes, each written by
 * XmlSerializer as hex text rather than base64. The three-argument constructor stores the arrays
 * as given, and the parameterless one leaves all three null.
 */
using System.Xml.Serialization;

namespace Mp4Boxes
{
    public class HevcParameterSets
    {
        private byte[] vps;
        private byte[] sps;
        private byte[] pps;
        [XmlElement(DataType = "hexBinary")]
        public byte[] Vps
        {
            get { return vps; }
            set { vps = value; }
        }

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

        public HevcParameterSets()
        {
        }

        public HevcParameterSets(byte[] vpsData, byte[] spsData, byte[] ppsData)
        {
            Vps = vpsData;
            Sps = spsData;
            Pps = ppsData;
        }
    }
}
