using System;

namespace MacroscopSdk
{
    public class DetectorFilter
    {
        public DetectorFilter(Guid detectorId)
        {
            DetectorId = detectorId;
        }

        public Guid DetectorId { get; }
    }
}
