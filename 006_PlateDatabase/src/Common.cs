/*
 * Pairs a reset period type with its length and localized name. It also tracks a fixed interval
 * counted from an anchor time: IsDue reports when the interval has passed since the slot last
 * given to SetNextSlot, and AlignToSlot rounds a time down to a slot boundary. A zero interval
 * gives at most one true result.
 */
using System;
using PlateRecognition.Settings;

namespace PlateDatabase
{
    internal struct ResetPeriod
    {
        public readonly TimeSpan Period;

        public readonly string PeriodName;

        /// <summary>
        /// Types outside the four listed cases keep a zero Period and an empty name. None also has
        /// a zero Period but gets its localized name.
        /// </summary>
        public ResetPeriod(ResetPeriodType periodType)
        {
            Period = new TimeSpan(0, 0, 0);
            PeriodName = "";
            switch (periodType)
            {
                default:
                    return;
                case ResetPeriodType.None:
                    Period = new TimeSpan(0, 0, 0);
                    PeriodName =
                        ReportLocalization.Tracker.ZeroTimeSetterPCControl.ResetPeriodNames
                            .None();
                    return;
                case ResetPeriodType.Hours12:
                    Period = new TimeSpan(12, 0, 0);
                    PeriodName =
                        ReportLocalization.Tracker.ZeroTimeSetterPCControl.ResetPeriodNames
                            .Hours12();
                    return;
                case ResetPeriodType.Days1:
                    Period = new TimeSpan(1, 0, 0, 0);
                    PeriodName =
                        ReportLocalization.Tracker.ZeroTimeSetterPCControl.ResetPeriodNames
                            .Days1();
                    return;
                case ResetPeriodType.Days7:
                    Period = new TimeSpan(7, 0, 0, 0);
                    PeriodName =
                        ReportLocalization.Tracker.ZeroTimeSetterPCControl.ResetPeriodNames
                            .Days7();
                    return;
            }
        }
    }

    internal sealed class IntervalScheduler
    {
        private readonly DateTime anchor;

        private readonly TimeSpan interval;
        private DateTime lastSlot;
        private bool fired;

        public DateTime GetAnchor()
        {
            return anchor;
        }

        public TimeSpan GetInterval()
        {
            return interval;
        }

        public IntervalScheduler(DateTime start, TimeSpan period)
        {
            anchor = start;
            // Setting lastSlot one interval before the anchor makes IsDue true from the anchor
            // itself. For example, an anchor of 08:00 with 12 h sets lastSlot to 20:00 the day
            // before, so it is due from 08:00.
            lastSlot = start - period;
            interval = period;
        }

        public bool IsDue(DateTime now)
        {
            if (lastSlot > now)
            {
                return false;
            }

            // With a zero interval, once any call has found the slot reached, every later call
            // returns false.
            if (fired && GetInterval().Equals(TimeSpan.Zero))
            {
                return false;
            }

            bool flag = lastSlot + GetInterval() <= now;
            fired |= flag;
            // With a zero interval, a true result comes only if the check happens within 10 s of
            // the slot. A later first check still sets fired, so the scheduler never fires.
            if (flag && GetInterval()
                    .Equals(TimeSpan.Zero) && (now - lastSlot).TotalSeconds > 10)
            {
                return false;
            }

            return flag;
        }

        public void SetNextSlot(DateTime slot)
        {
            lastSlot = slot;
        }

        /// <summary>
        /// Truncates the number of whole intervals since the anchor. For example, an anchor of
        /// 08:00 with 12 h and a time of 21:30 gives 13.5 h, which becomes 1 interval, so the
        /// result is 20:00. Before the anchor, truncation moves toward it, so -13.5 h gives the
        /// anchor minus 12 h.
        /// </summary>
        public DateTime AlignToSlot(DateTime time)
        {
            double elapsed = (time - GetAnchor()).TotalSeconds;
            double totalSeconds = GetInterval()
                .TotalSeconds;
            double aligned = (int) (elapsed / totalSeconds) * totalSeconds;
            return GetAnchor().AddSeconds(aligned);
        }
    }
}
