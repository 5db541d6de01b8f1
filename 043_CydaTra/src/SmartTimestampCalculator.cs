/*
 * Converts frame times into ticks elapsed since the first corrected frame, after smoothing each
 * time through HlsTimeCorrector, and keeps the output strictly increasing.
 */
using System;

namespace CydaTra
{
    public class SmartTimestampCalculator : TimestampCalculator
    {
        private readonly HlsTimeCorrector _timeCorrector;
        private DateTime? _firstTimestamp;
        private TimeSpan _prevDiff;
        private TimeSpan _lapDiff;

        public SmartTimestampCalculator()
        {
            // The corrector is constructed with 1000/35 ≈ 28.57.
            const double fps = 35.0f;
            _timeCorrector = new HlsTimeCorrector(1000.0d/fps);
        }

        public override long CalcTimestamp(DateTime frameTimestamp)
        {
            DateTime correctedTime = _timeCorrector.CorrecTime(frameTimestamp);
            if (!_firstTimestamp.HasValue)
            {
                _firstTimestamp = correctedTime;
            }

            TimeSpan diff = correctedTime - _firstTimestamp.Value;
            // A corrected time at or before the first one continues 30 ms after the previous
            // output and saves that value as an offset, which is then added to every later
            // positive difference so the sequence does not jump back.
            if (diff <= TimeSpan.Zero)
            {
                _lapDiff = _prevDiff;
                diff = _prevDiff.Add(new TimeSpan(0, 0, 0, 0, 30));
            }
            else
            {
                diff += _lapDiff;
            }
            _prevDiff = diff;
            // Milliseconds times 10,000 ticks per millisecond; for example, 1.5 s gives
            // 15,000,000.
            return (long) (diff.TotalMilliseconds*TimeSpan.TicksPerMillisecond);
        }
    }
}
