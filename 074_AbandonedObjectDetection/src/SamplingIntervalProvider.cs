/*
 * Maps the performance mode to a fixed interval: 250 ms for HighPerformance and 1 second for
 * HighReliability. Any other mode throws ArgumentException.
 */
using System;
using AbandonedObject.Common;

namespace AbandonedObjectDetection
{
    class SamplingIntervalProvider : IAlarmTimeProvider
    {
        public TimeSpan CalculateAlarmTime(AbandonedObjectSettings settings)
        {
            switch (settings.PerfMode)
            {
                case PerfMode.HighPerformance:
                    return TimeSpan.FromMilliseconds(250);
                case PerfMode.HighReliability:
                    return TimeSpan.FromSeconds(1.0);
                default:
                    throw new ArgumentException("Unsupported value " + settings.PerfMode.ToString());
            }
        }
    }
}
