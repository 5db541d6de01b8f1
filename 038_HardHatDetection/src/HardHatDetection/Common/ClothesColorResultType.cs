/*
 * Outcome of the clothes colour check; Undefined is the default-state value.
 */
using System;
using Gardalor.RealTimeFrameProviding;

namespace HardHatDetection.Common
{
    [Serializable]
    public enum ClothesColorResultType
    {
        Undefined,
        MatchColor,
        NoMatchColor
    }
}
