/*
 * Keeps a running sum of the gaps between consecutive frame times, replacing any gap of 3 s or
 * more with the supplied average interval so pauses do not inflate the total.
 */
using System;

namespace CydaTra
{
    internal class HlsTotalDuration
    {
        private const int MaxAllowedDistanceBetweanFrameMs = 3000;
        private DateTime _previousFrameUtc;
        private double _sumAllDurationsMs;

        public HlsTotalDuration(DateTime firstFrameUtc)
        {
            _previousFrameUtc = firstFrameUtc;
            _sumAllDurationsMs = 0;
        }

        public void Add(DateTime frameTimeUtc, double avgFramesIntervalMs)
        {
            double addingDurationMs;
            // Duration() makes the gap absolute, so a frame earlier than the previous one still
            // adds a positive amount.
            double durationDistance = (frameTimeUtc - _previousFrameUtc).Duration().TotalMilliseconds;
            _previousFrameUtc = frameTimeUtc;
            // For example, a 5000 ms gap with a 40 ms average adds 40, while a 35 ms gap adds 35.
            addingDurationMs = durationDistance >= MaxAllowedDistanceBetweanFrameMs
                ? avgFramesIntervalMs
                : durationDistance;
            _sumAllDurationsMs += addingDurationMs;
        }

        public double DurationMs()
        {
            return _sumAllDurationsMs;
        }
    }
}
