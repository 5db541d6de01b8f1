/*
 * Turns UTC capture times into millisecond offsets from the first corrected time, after running
 * each through a FlowTimeCorrector built with the given rate. Each call also keeps the gap between
 * this corrected time and the previous one as the current chunk duration.
 */
using System;
using Gardalor.Util;
using Gardalor.Config;

namespace CameraStreamsStatistics
{
    public class CorrectedTimeSource : TimeSource
    {
        private readonly FlowTimeCorrector _timeCorrector;
        private DateTime? _startTime;
        private TimeSpan _lastOffset;
        private TimeSpan _shift;
        private int _lastDuration;
        private DateTime? _lastTime;

        public CorrectedTimeSource(double rate)
        {
            _timeCorrector = new FlowTimeCorrector(rate);
        }

        public override int CalculateXChunksDuration(DateTime utcTime)
        {
            var correctedTime = _timeCorrector.CorrecTime(utcTime);
            if (!_startTime.HasValue)
            {
                _startTime = correctedTime;
            }

            var offset = correctedTime - _startTime.Value;
            // A corrected time that does not move past the start forces the offset 30 ms beyond
            // the last returned one. That last offset is kept as a shift and added to later
            // positive offsets. On the first call the offset is zero, so the first return is 30.
            if (offset <= TimeSpan.Zero)
            {
                _shift = _lastOffset;
                offset = _lastOffset.Add(TimeSpan.FromMilliseconds(30));
            }
            else
            {
                offset += _shift;
            }

            if (!_lastTime.HasValue)
            {
                // The first call has no previous time, so a time 20 ms earlier is assumed, making
                // the first duration 20.
                _lastTime = correctedTime.AddMilliseconds(-20);
            }

            // The duration comes from the corrected times, not from the returned offsets, so it
            // does not include the shift or the 30 ms bump.
            _lastDuration = (int) (correctedTime - _lastTime.Value).TotalMilliseconds;
            _lastTime = correctedTime;
            _lastOffset = offset;
            return (int) offset.TotalMilliseconds;
        }

        public override int GetCurChunkDuration()
        {
            return _lastDuration;
        }
    }
}
