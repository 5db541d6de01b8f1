using System;

namespace MacroscopSdk
{
    public class DetectorQuery
    {
        public DetectorQuery(Guid detectorId)
        {
            DetectorId = detectorId;
        }

        public Guid DetectorId { get; }
    }
}
