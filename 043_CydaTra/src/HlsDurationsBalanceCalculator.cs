/*
 * Computes how far to advance the corrected clock for each frame, nudging it within ±50% of the
 * average frame interval in proportion to how far the corrected total lags or leads the real
 * total.
 */
using System;

namespace CydaTra
{
    internal class HlsDurationsBalanceCalculator
    {
        /// <summary>
        /// Clamp for the real-minus-corrected difference; any lag or lead beyond ±10 s gets the
        /// full ±50% nudge.
        /// </summary>
        private const double MaxCorrectionMs = 10000;

        public double CalculateAdditionForCorrectedMs(double realTotalDurationMs, double correctedTotalDurationMs,
            double avgFramesIntervalMs)
        {
            double addMs;
            // During the first 2 s of real duration no balancing is done, and the plain average
            // interval is used.
            if (realTotalDurationMs < 2000)
            {
                addMs = avgFramesIntervalMs;
                return addMs;
            }

            double balanceDiffMs = realTotalDurationMs - correctedTotalDurationMs;
            double durationDiffMs = Math.Min(MaxCorrectionMs, Math.Max(balanceDiffMs, -MaxCorrectionMs));
            const double percentAdditonForCorrection = 0.5;
            double additionForCorrection = avgFramesIntervalMs*percentAdditonForCorrection;

            double maxAdd = avgFramesIntervalMs + additionForCorrection;
            double minAdd = avgFramesIntervalMs - additionForCorrection;
            // Linear map from [-10000, 10000] onto [min, max]. For example, with an average of 40
            // ms and a 5000 ms lag, the range is 20 to 60 and the result is 20 + 40*15000/20000 =
            // 50 ms; a difference of 0 gives exactly 40.
            addMs = minAdd + (maxAdd - minAdd)*(durationDiffMs - (-MaxCorrectionMs))/(2*MaxCorrectionMs);
            return addMs;
        }
    }
}
