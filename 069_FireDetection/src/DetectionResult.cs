/*
 * Immutable outcome of one Detect call: the region as a Rect, plus separate confirmed-fire and
 * alert flags.
 */
using System.Windows;

namespace FireDetection
{
    internal class DetectionResult
    {
        public readonly Rect Bounds;

        public readonly bool IsFireConfirmed;

        public readonly bool IsAlert;

        public DetectionResult(Rect bounds, bool isFireConfirmed, bool isAlert)
        {
            Bounds = bounds;
            IsFireConfirmed = isFireConfirmed;
            IsAlert = isAlert;
        }
    }
}
