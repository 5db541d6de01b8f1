/*
 * Base for per-frame timestamp generators; Create picks the variant that always returns zero or
 * the smoothed, increasing one.
 */
using System;

namespace CydaTra
{
    public abstract class TimestampCalculator
    {
        public abstract long CalcTimestamp(DateTime frame);

        public static TimestampCalculator Create(bool useSimpleTimestamps)
        {
            if (useSimpleTimestamps)
                return new SimpleTimestampCalculator();
            return new SmartTimestampCalculator();
        }
    }
}
