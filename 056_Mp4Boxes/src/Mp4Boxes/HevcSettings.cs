/*
 * HEVC codec settings whose parameter sets stay null unless passed to the constructor.
 */
using System.Xml.Serialization;

namespace Mp4Boxes
{
    public class HevcSettings : CodecSettings
    {
        public HevcParameterSets ParameterSets;

        public HevcSettings()
        {
        }

        public HevcSettings(HevcParameterSets parameterSets)
        {
            ParameterSets = parameterSets;
        }
    }
}
