using System;

namespace ServerCore
{
    /// <summary>
    /// Interval checks on Environment.TickCount values and on times, under the names the request
    /// processors use; they rest on the host's AppServices.TimeHelper. The forms with ref reset the
    /// start to now when the interval has passed.
    /// </summary>
    public static class TimeHelper
    {
        public static bool HasElapsed(int startTicks, double intervalMs) => AppServices.TimeHelper.IsElapsed(startTicks, intervalMs);
        public static bool HasElapsed(ref int lastTicks, double intervalMs) => AppServices.TimeHelper.xHYMlHla6A(ref lastTicks, intervalMs);
        public static bool IsDiapasonExpired(int startTicks, double intervalMs) => HasElapsed(startTicks, intervalMs);
        public static bool IsDiapasonExpiredAndReset(ref int lastTicks, double intervalMs) => HasElapsed(ref lastTicks, intervalMs);
        public static bool CheckMilliseconds(int startTicks, int intervalMs) => HasElapsed(startTicks, intervalMs);
        public static bool NjUMWYKPNM(ref int lastTicks, int intervalMs) => HasElapsed(ref lastTicks, intervalMs);

        /// <summary>
        /// True when the interval has passed since the last tick count (or there is none yet); the tick count
        /// is then set to now when reset is asked.
        /// </summary>
        public static bool IsIntervalElapsed(ref int? lastTicks, double intervalMs, bool reset)
        {
            if (lastTicks.HasValue && !HasElapsed(lastTicks.Value, intervalMs))
                return false;
            if (reset)
                lastTicks = Environment.TickCount;
            return true;
        }

        /// <summary>True when more than timeoutMs lie between last and now (a last time after now counts as exceeded when asked).</summary>
        public static bool IsTimeoutExceeded(DateTime now, DateTime last, double timeoutMs, bool futureIsExceeded)
        {
            if (last > now)
                return futureIsExceeded;
            return (now - last).TotalMilliseconds > timeoutMs;
        }
    }
}
