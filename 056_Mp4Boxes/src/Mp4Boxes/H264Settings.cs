/*
 * H.264 codec settings with optional parameter sets and a flag read through GetIsAnnexB. The flag
 * is private, so XML serialization does not write it.
 */
using System.Xml.Serialization;

namespace Mp4Boxes
{
    public class H264Settings : CodecSettings
    {
        public H264ParameterSets ParameterSets;
        private readonly bool isAnnexB;

        public H264Settings(bool annexB)
        {
            isAnnexB = annexB;
        }

        public H264Settings(H264ParameterSets parameterSets, bool annexB) : this(annexB)
        {
            ParameterSets = parameterSets;
        }

        private H264Settings()
        {
        }
        
        public bool GetIsAnnexB() => isAnnexB;
    }
}
