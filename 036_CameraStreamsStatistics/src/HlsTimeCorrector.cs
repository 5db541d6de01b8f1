/*
 * Converts frame timestamps into scaled presentation values for the HLS packager and maps them
 * back to the original capture times when a segment closes. TimeMapper.Map corrects each time with
 * FlowTimeCorrector, scales the corrected ticks with TimeScaler and records the original,
 * corrected and scaled values in a bounded list. GetTimeRange later looks up a segment's start and
 * end values and prunes entries older than its start. Map throws once 1000 entries are held, so
 * segments must keep being closed for entries to be released.
 */
using Gardalor.Util;
using Gardalor.Config;
using SymeZo.Hls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CameraStreamsStatistics
{
    internal class TimeMapEntry
    {
        public readonly DateTime OriginalTime;

        public readonly DateTime CorrectedTime;

        public readonly long ScaledTicks;

        public readonly bool IsDiscontinuity;

        public TimeMapEntry(DateTime originalTime, DateTime correctedTime, long scaledTicks, bool isDiscontinuity)
        {
            OriginalTime = originalTime;
            CorrectedTime = correctedTime;
            ScaledTicks = scaledTicks;
            IsDiscontinuity = isDiscontinuity;
        }
    }

    internal class TimeAccumulator
    {
        private DateTime current;

        public TimeAccumulator(DateTime start)
        {
            current = start;
        }

        public DateTime Advance(double milliseconds)
        {
            current += TimeSpan.FromMilliseconds(milliseconds);
            return current;
        }
    }

    internal class TimeMapper
    {
        private readonly FlowTimeCorrector timeCorrector;

        private readonly TimeScaler timeScaler;

        private readonly List<TimeMapEntry> timeMap;

        public TimeMapper(double timeBase)
        {
            timeMap = new List<TimeMapEntry>();
            timeCorrector = new FlowTimeCorrector(timeBase);
            timeScaler = new TimeScaler(timeBase);
        }

        internal long Map(DateTime time, bool isDiscontinuity)
        {
            var corrected = timeCorrector.CorrecTime(time);
            // DateTime ticks count 100 ns units, so ToTicks multiplies by timeBase / 10,000,000:
            // with a time base of 90000, one second (10,000,000 ticks) becomes 90000. Math.Round
            // sends midpoints to the even value, and two close times can produce the same scaled
            // value.
            var scaled = timeScaler.ToTicks(corrected.Ticks);
            var entry = new TimeMapEntry(time, corrected, scaled, isDiscontinuity);

            if (timeMap.Count >= 1000)
            {
                throw new HlsException("time map overflow");
            }

            timeMap.Add(entry);

            return scaled;
        }

        internal void GetTimeRange(long startPts, long endPts, out DateTime startTime, out DateTime endTime)
        {
            // Lookups need an exact match on the scaled value, and Find returns the earliest entry
            // when values repeat. The start entry itself is kept; only entries below startPts are
            // removed.
            var endEntry = timeMap.Find(time => time.ScaledTicks == endPts);
            if (endEntry == null)
            {
                throw new HlsException($"invalid timestamp {endPts} ");
            }

            var startEntry = timeMap.Find(time => time.ScaledTicks == startPts);
            if (startEntry == null)
            {
                throw new HlsException($"invalid timestamp {startPts} ");
            }

            RemoveBefore(startPts);

            startTime = startEntry.OriginalTime;
            endTime = endEntry.OriginalTime;
        }

        private void RemoveBefore(long pts)
        {
            foreach (var entry in timeMap.Where(time => time.ScaledTicks < pts).ToList())
            {
                timeMap.Remove(entry);
            }
        }
    }

    internal class TimeScaler
    {
        private readonly double timeBase;

        public TimeScaler(double timeBase)
        {
            this.timeBase = timeBase;
        }
        
        /// <summary>
        /// Inverse of ToTicks: converts a value in time-base units back to 100 ns ticks.
        /// </summary>
        public long ToTimeBase(long value)
        {
            return (long)Math.Round(value * (1e+007 / timeBase));
        }

        public long ToTicks(long value)
        {
            return (long)Math.Round(value * (timeBase / 1e+007));
        }
    }
}
