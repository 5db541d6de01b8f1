// The detection/tracking options of an interactive-search channel. 072's
// CommonTools.DetectionAndTracking.DetectionAndTrackingOptions is the neural pipeline's set and has none of these names.
using System;

namespace InteractiveSearch.Common
{
    [Flags]
    public enum DetectionAndTrackingOptions
    {
        Nothing = 0,
        PeopleEnabled = 1,
        TransportEnabled = 2,
        SilhouettesEnabled = 4,
        CalculateFeatureVectorFromSilhouettes = 8,
        PrecisionTrackingEnabled = 16,
        MaskEnabled = 32,
        CalculateFeatureVectorFromMask = 64,
        ColorClassifierEnabled = 128,
        // Objects are followed by the Mosse tracker; finished tracks are published as track elements.
        ProcessVideoWithMosse = 256,
        // Finished trajectories are indexed as well.
        IsRTPEnabled = 512
    }
}
