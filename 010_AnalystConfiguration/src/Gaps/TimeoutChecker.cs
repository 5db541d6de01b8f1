using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class TimeoutChecker
    {
        // <gen>
        public static bool TimeIntervalAgreed(object now, object timestamp, int arg2, bool arg3) { throw new NotImplementedException(); }
        public static bool IsTimeoutExpired(object startTime, int arg1) { throw new NotImplementedException(); }
        public static bool NjUMWYKPNM(object tick, int arg1) { throw new NotImplementedException(); }
        // </gen>
    }
}
