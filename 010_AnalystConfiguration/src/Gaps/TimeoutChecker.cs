using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class TimeoutChecker
    {
        // <gen>
        public static bool TimeIntervalAgreed(dynamic now, dynamic timestamp, int arg2, bool arg3) { throw new NotImplementedException(); }
        public static bool IsTimeoutExpired(dynamic startTime, int arg1) { throw new NotImplementedException(); }
        /// <summary>True when more than the timeout (ms) has passed since the tick count in start.</summary>
        public static bool NjUMWYKPNM(ref int start, int timeoutMs) => unchecked(Environment.TickCount - start) > timeoutMs;
        // </gen>
    }
}
