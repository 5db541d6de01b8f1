/*
 * Timeout checks on Environment.TickCount, which wraps to negative values, or on two DateTime
 * values.
 */
using System;

namespace ColorTools
{
    public static class TickTimeout
    {
        public static Boolean HasElapsed(Int32 initialTicks, Double interval)
        {
            Int32 currentTicks = Environment.TickCount;
            Int32 delta = currentTicks - initialTicks;
            // A negative difference, as after the tick counter wraps, also counts as elapsed.
            return delta > interval || delta < 0;
        }

        public static Boolean IsTimeout(DateTime dateFirst, DateTime dateSecond, Double millisecondInterval, Boolean checkNeg = true)
        {
            Double interval = (dateFirst - dateSecond).TotalMilliseconds;
            // With checkNeg, dateFirst earlier than dateSecond also counts as a timeout.
            return interval > millisecondInterval || checkNeg && interval < 0;
        }

        public static Boolean CheckAndRestart(ref Int32 initialTicks, Double interval)
        {
            Int32 current = Environment.TickCount;
            Int32 deltaTime = current - initialTicks;
            // Uses >= where HasElapsed uses >, and restarts the window at the current tick only
            // when it returns true.
            Boolean timeElapsed = deltaTime >= interval || deltaTime < 0;
            if (timeElapsed)
                initialTicks = current;
            return timeElapsed;
        }
    }
}
