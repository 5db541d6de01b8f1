using System;

namespace HardHatDetection.Common
{
    /// <summary>
    /// Tracker flags the safety-gear channel settings ask the host's detection and tracking for.
    /// </summary>
    [Flags]
    public enum DetectionAndTrackingOptions
    {
        None = 0,
        FullFrame = 1,
        BasicTracking = 2,
        AdvancedTracking = 4,
        SkipSmallRects = 8,
        TrackingMaps = 16
    }
}
