/*
 * Builds the detectors for one session from the enabled tampering flags. It checks four flags in a
 * fixed order and adds one detector per set flag: contrast, then brightness, then histogram, then
 * exposure. Each detector gets a five-second interval, its own sensitivity from the settings and
 * the shared debug tuple, and an empty list results when none of the four flags is set.
 */
using System;
using System.Collections.Generic;
using Tampering.Common;

namespace ImageTampering.Detection
{
    internal class DetectorFactory
    {
        public IReadOnlyList<TamperDetectorBase> CreateDetectors(TamperingSettings settings, TamperingType enabled, Tuple<bool, string> debug)
        {
            var all = new List<TamperDetectorBase>();

            // IsFlagSet ANDs its two arguments, so passing the single type first still tests
            // whether the enabled set contains it.
            if (ImageMath.IsFlagSet(TamperingType.Defocusing, enabled))
            {
                // Each detector falls back to Medium sensitivity when settings are null.
                var d = settings?.DefocusingSensitivity ?? TamperingSensitivity.Medium;
                all.Add(new ContrastDetector(TimeSpan.FromSeconds(5), d, debug));
            }

            if (ImageMath.IsFlagSet(TamperingType.Lightering, enabled))
            {
                var l = settings?.LighteringSensitivity ?? TamperingSensitivity.Medium;
                all.Add(new BrightnessDetector(TimeSpan.FromSeconds(5), l, debug));
            }

            if (ImageMath.IsFlagSet(TamperingType.CoveredCamera, enabled))
            {
                var c = settings?.CoveredCameraSensitivity ?? TamperingSensitivity.Medium;
                all.Add(new HistogramDetector(TimeSpan.FromSeconds(5), c, debug));
            }

            if (ImageMath.IsFlagSet(TamperingType.MovedCamera, enabled))
            {
                var m = settings?.MovedCameraSensitivity ?? TamperingSensitivity.Medium;
                all.Add(new ExposureDetector(TimeSpan.FromSeconds(5), m, debug));
            }

            return all;
        }
    }
}
