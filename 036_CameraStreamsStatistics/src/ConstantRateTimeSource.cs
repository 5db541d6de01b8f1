/*
 * Produces timestamps that ignore the passed time and grow by a fixed interval on each call,
 * truncated to int milliseconds.
 */
using System;

namespace CameraStreamsStatistics
{
    internal class ConstantRateTimeSource : TimeSource
    {
        private readonly double _interval;
        private int _lastTimestamp;
        private int _counter = 1;

        public ConstantRateTimeSource(double interval)
        {
            _interval = interval;
        }

        public override int CalculateXChunksDuration(DateTime utcTime)
        {
            // _counter starts at 1, so with an interval of 40 the first call returns 40, the
            // second 80 and the third 120.
            var timestamp = currentTimestamp();
            _lastTimestamp = timestamp;
            _counter++;
            return timestamp;
        }

        private int currentTimestamp()
        {
            return (int) (_counter * _interval);
        }

        public override int GetCurChunkDuration()
        {
            // The counter has already moved past the last returned value, so this is the next
            // timestamp minus the last one, about one interval.
            return currentTimestamp() - _lastTimestamp;
        }
    }
}
