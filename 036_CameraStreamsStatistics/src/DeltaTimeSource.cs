/*
 * Wall-clock timestamp source. Each call returns the milliseconds since the first time passed plus
 * 10, and keeps the gap since the previous call as the chunk duration. Both values are truncated
 * to int.
 */
using System;

namespace CameraStreamsStatistics
{
    internal class DeltaTimeSource : TimeSource
    {
        private DateTime? _startTime;
        private DateTime? _lastTime;
        private int _lastDuration;

        public override int CalculateXChunksDuration(DateTime utcTime)
        {
            if (!_startTime.HasValue)
            {
                _startTime = utcTime;
            }

            if (!_lastTime.HasValue)
            {
                // With no previous time, one 20 ms earlier is assumed, so the first duration is 20
                // and the first timestamp is 10.
                _lastTime = utcTime.AddMilliseconds(-20);
            }

            _lastDuration = (int) (utcTime - _lastTime.Value).TotalMilliseconds;
            _lastTime = utcTime;
            return (int) (utcTime - _startTime.Value).TotalMilliseconds + 10;
        }

        public override int GetCurChunkDuration()
        {
            return _lastDuration;
        }
    }
}
