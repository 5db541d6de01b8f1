using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class TimeoutChecker
    {
        /// <summary>True once more than intervalMs lie between the two times (either order when bothWays).</summary>
        public static bool TimeIntervalAgreed(DateTime now, DateTime timestamp, int intervalMs, bool bothWays)
        {
            var passed = (now - timestamp).TotalMilliseconds;
            return (bothWays ? Math.Abs(passed) : passed) > intervalMs;
        }
        /// <summary>True once more than timeoutMs passed since startTime (an Environment.TickCount).</summary>
        public static bool IsTimeoutExpired(int startTime, int timeoutMs) => unchecked(Environment.TickCount - startTime) > timeoutMs;
        /// <summary>True when more than the timeout (ms) has passed since the tick count in start.</summary>
        public static bool HasTimedOut(ref int start, int timeoutMs) => unchecked(Environment.TickCount - start) > timeoutMs;
    }
}
