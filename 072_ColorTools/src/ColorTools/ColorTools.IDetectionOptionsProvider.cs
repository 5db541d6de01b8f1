/*
 * Exposes detection and tracking settings through one read-only property.
 */
using CommonTools.DetectionAndTracking;

namespace ColorTools
{
    public interface IDetectionOptionsProvider
    {
        DetectionAndTrackingOptions GetDetectionAndTrackingOptions { get; }
    }
}
