/*
 * Base for timestamp sources. CalculateXChunksDuration gives a tag timestamp in ms and advances
 * the source's state; GetCurChunkDuration reports the last gap.
 */
using System;

namespace CameraStreamsStatistics
{
    public abstract class TimeSource
    {
        public abstract int CalculateXChunksDuration(DateTime utcTime);
        public abstract int GetCurChunkDuration();

        public static TimeSource Create(bool realTime, double rate)
        {
            // realTime is ignored; a CorrectedTimeSource with the given rate is always returned.
            return new CorrectedTimeSource(rate);
        }

        protected TimeSource()
        {
        }
    }
}
