/*
 * Builds detector parameters from the settings. The recent-frame count comes from the alarm time,
 * and the static threshold comes from the sensitivity.
 */
using System;
using AbandonedObject.Common;

namespace AbandonedObjectDetection
{
    static class DetectorParameterFactory
    {
        public static DetectorParameters CreateDetectorParameters(AbandonedObjectSettings settings)
        {
            double logScale = 3.0;
            // RecentFrames = 30 * ln(minutes + 1) / minutes, truncated. One minute gives 3 * ln 2
            // ≈ 2.08 and so 20 frames, while 10 minutes gives 71.9 / 10 and so 7.
            double coefficient = logScale * Math.Log(settings.AlarmTime.TotalMinutes + 1.0);
            double staticThreshold;

            switch (settings.Sensitivity)
            {
                // Higher sensitivity lowers the threshold from 30 down to 10; unlisted values fall
                // back to 20.
                case DetectionSensitivity.Minimum: staticThreshold = 30.0; break;
                case DetectionSensitivity.Low: staticThreshold = 25.0; break;
                case DetectionSensitivity.Medium: staticThreshold = 20.0; break;
                case DetectionSensitivity.High: staticThreshold = 15.0; break;
                case DetectionSensitivity.Maximum: staticThreshold = 10.0; break;
                default: staticThreshold = 20.0; break;
            }

            var parameters = new DetectorParameters()
            {
                BaselineFrames = 10,
                RecentFrames = (int)((10.0 * coefficient) / settings.AlarmTime.TotalMinutes),
                MaxSampledFrames = 5,
                StaticThreshold = staticThreshold,
                MinHitRatio = 0.7,
                MaxBackgroundRatio = 0.001,
                LatePositionRatio = 0.2
            };
            return parameters;
        }
    }

}
