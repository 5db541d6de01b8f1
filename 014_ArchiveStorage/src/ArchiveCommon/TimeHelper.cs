using System;

namespace ArchiveCommon
{
    /// <summary>
    /// Time arithmetic of the archive: earliest/latest of optional times, and interval checks on
    /// Environment.TickCount values (milliseconds, wrapping) or on UTC times.
    /// </summary>
    public static class TimeHelper
    {
        public static readonly DateTime MinValue = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static readonly DateTime MinDateTime = MinValue;

        public static readonly DateTime MaxDateTime = new DateTime(9999, 12, 31, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The earlier of two times; a missing time does not count.
        /// </summary>
        public static DateTime? MinTime(DateTime? a, DateTime? b)
        {
            if (!a.HasValue) return b;
            if (!b.HasValue) return a;
            return a.Value <= b.Value ? a : b;
        }

        /// <summary>
        /// The later of two times; a missing time does not count.
        /// </summary>
        public static DateTime? MaxTime(DateTime? a, DateTime? b)
        {
            if (!a.HasValue) return b;
            if (!b.HasValue) return a;
            return a.Value >= b.Value ? a : b;
        }

        public static DateTime? Min(DateTime? a, DateTime? b) => MinTime(a, b);

        public static DateTime? Max(DateTime? a, DateTime? b) => MaxTime(a, b);

        private static double SinceTick(int tick) => unchecked(Environment.TickCount - tick);

        /// <summary>
        /// True when at least intervalMs passed since the tick.
        /// </summary>
        public static bool HasElapsed(int tick, double intervalMs) => SinceTick(tick) >= intervalMs;

        public static bool IsExpired(int tick, double intervalMs) => HasElapsed(tick, intervalMs);

        public static bool IsTimeElapsed(int tick, double intervalMs) => HasElapsed(tick, intervalMs);

        public static bool IsElapsed(int tick, double intervalMs) => HasElapsed(tick, intervalMs);

        public static bool IsTimeElapsed(ref int tick, double intervalMs) => CheckAndResetInterval(ref tick, intervalMs);

        public static bool IsElapsed(ref int tick, double intervalMs) => CheckAndResetInterval(ref tick, intervalMs);

        public static bool IsIntervalElapsed(int tick, double intervalMs) => HasElapsed(tick, intervalMs);

        /// <summary>
        /// True, with the tick set to now, when at least intervalMs passed since the tick.
        /// </summary>
        public static bool CheckAndResetInterval(ref int tick, double intervalMs)
        {
            if (!HasElapsed(tick, intervalMs))
                return false;
            tick = Environment.TickCount;
            return true;
        }

        public static bool CheckInterval(ref int tick, double intervalMs) => CheckAndResetInterval(ref tick, intervalMs);

        public static bool IsTimeoutElapsed(ref int tick, double intervalMs) => CheckAndResetInterval(ref tick, intervalMs);

        public static bool TimeElapsedFromNow(ref int tick, double intervalMs) => CheckAndResetInterval(ref tick, intervalMs);

        public static bool TryUpdateElapsed(ref int tick, double intervalMs) => CheckAndResetInterval(ref tick, intervalMs);

        public static bool IsIntervalElapsed(ref int tick, double intervalMs) => CheckAndResetInterval(ref tick, intervalMs);

        /// <summary>
        /// True while less than intervalMs passed since the tick.
        /// </summary>
        public static bool IsWithinInterval(int tick, double intervalMs) => !HasElapsed(tick, intervalMs);

        /// <summary>
        /// True when at least timeoutMs passed from start to now; with orClockBack also when the
        /// clock went back before start.
        /// </summary>
        public static bool IsTimeoutExpired(DateTime now, DateTime start, double timeoutMs, bool orClockBack = false)
        {
            double passed = (now - start).TotalMilliseconds;
            return passed >= timeoutMs || (orClockBack && passed < 0);
        }

        public static bool IsElapsed(DateTime now, DateTime start, double timeoutMs, bool orClockBack = false) => IsTimeoutExpired(now, start, timeoutMs, orClockBack);

        public static bool IsTimeEvent(DateTime now, DateTime start, double timeoutMs, bool orClockBack = false) => IsTimeoutExpired(now, start, timeoutMs, orClockBack);

        public static bool IsNextDayFinal(DateTime now, DateTime start, double timeoutMs, bool orClockBack = false) => IsTimeoutExpired(now, start, timeoutMs, orClockBack);
    }
}
