/*
 * Outcomes of the head and hard hat check; Undefined is the default-state value.
 */
using System;
using Gardalor.RealTimeFrameProviding;

namespace HardHatDetection.Common
{
    [Serializable]
    public enum HeadDetectionResultType
    {
        Undefined,
        HumanNoHead,
        HumanWrongHead,
        HumanInHardHat,
        HumanWithoutHardHat
    }
}
