/*
 * Timestamps come from Environment.TickCount: each call returns the ms since construction and
 * keeps the gap since the previous call, or since construction, as the chunk duration. The time
 * argument is ignored.
 */
using System;

namespace CameraStreamsStatistics
{
    internal class TickCountTimeSource : TimeSource
    {
        private int _lastDuration;
        private int _lastTick = Environment.TickCount;
        private readonly int _startTick = Environment.TickCount;

        public override int CalculateXChunksDuration(DateTime utcTime)
        {
            var tick = Environment.TickCount;
            _lastDuration = tick - _lastTick;
            _lastTick = tick;
            return tick - _startTick;
        }

        public override int GetCurChunkDuration()
        {
            return _lastDuration;
        }
    }
}
