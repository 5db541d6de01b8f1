/*
 * Replaces raw frame times with a smoothed corrected clock. The first frame is returned unchanged,
 * and both totals start from it. Every later frame adds its real gap to a running real total. The
 * corrected clock then advances by the interval from HlsDurationsBalanceCalculator, which keeps
 * the corrected total tracking the real one. That corrected time is also added to its own total.
 */
using System;
using System.Diagnostics;

namespace CydaTra
{
    internal class HlsTimeCorrector
    {
        private bool _waitFirstFrame;
        private DateTime? _hlsCorrectedUtc;
        private HlsTotalDuration _realHlsTotalDuration;
        private HlsTotalDuration _correctedHlsTotalDuration;
        private readonly HlsFpsHelper _fpsReal;
        private readonly HlsDurationsBalanceCalculator _hlsDurationsBalanceCalculator;

        /// <summary>
        /// The value is passed to HlsFpsHelper as its mean rate, which is used only when no
        /// measured average exists.
        /// </summary>
        public HlsTimeCorrector(double avgFrameInterval)
        {
            _hlsDurationsBalanceCalculator = new HlsDurationsBalanceCalculator();
            _fpsReal = new HlsFpsHelper(avgFrameInterval);
            _waitFirstFrame = true;
        }

        public DateTime CorrecTime(DateTime frameTime)
        {
            // The first frame only initialises the state, so later calls can rely on both totals
            // and the corrected time being set.
            if (_waitFirstFrame)
            {
                _waitFirstFrame = false;
                _fpsReal.AddTime(frameTime);
                _realHlsTotalDuration = new HlsTotalDuration(frameTime);
                _hlsCorrectedUtc = frameTime;
                _correctedHlsTotalDuration = new HlsTotalDuration(_hlsCorrectedUtc.Value);
                return _hlsCorrectedUtc.Value;
            }

            _fpsReal.AddTime(frameTime);
            double avgFramesIntervalMs = _fpsReal.GetAvgFramesIntervalMs();
            // Gaps longer than 3 s count as one average interval, so a stall does not make the
            // corrected clock race ahead to catch up.
            _realHlsTotalDuration.Add(frameTime, avgFramesIntervalMs);

            double frameInterval = _hlsDurationsBalanceCalculator
                .CalculateAdditionForCorrectedMs(_realHlsTotalDuration.DurationMs(),
                    _correctedHlsTotalDuration.DurationMs(),
                    avgFramesIntervalMs);
            // The corrected clock only ever moves forward by a positive step, since the balance
            // result never drops below half the average interval.
            _hlsCorrectedUtc = _hlsCorrectedUtc + TimeSpan.FromMilliseconds(frameInterval);

            Debug.Assert(_hlsCorrectedUtc != null, "_hlsCorrectedUtc != null");
            _correctedHlsTotalDuration.Add(_hlsCorrectedUtc.Value, avgFramesIntervalMs);
            return _hlsCorrectedUtc.Value;
        }
    }
}
