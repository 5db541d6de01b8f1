/*
 * Classifies a period length by the largest whole unit that divides it evenly, and converts
 * between lengths, counts and unit durations. GetPeriodCount reuses GetPeriodType, so the count is
 * always expressed in the classified unit.
 */
using System;
using Gardalor.ScheduledReports;
using CommonTools.ScheduledReports;

namespace ColorTools
{
    public static class PeriodHelper
    {
        /// <summary>
        /// Определяет тип периода.
        /// </summary>
        public static PeriodType GetPeriodType(TimeSpan periodTimeSpan)
        {
            // Days are tested first, so 48 h is Day, 2 h is Hour and 90 min is Minute; a zero span
            // divides evenly and counts as Day.
            var dayTicks = TimeSpan.FromDays(1).Ticks;
            if (periodTimeSpan.Ticks % dayTicks == 0)
            {
                return PeriodType.Day;
            }

            var hourTicks = TimeSpan.FromHours(1).Ticks;
            if (periodTimeSpan.Ticks % hourTicks == 0)
            {
                return PeriodType.Hour;
            }

            // Any span that is not a whole number of hours ends up here, including 90 seconds.
            return PeriodType.Minute;
        }

        public static uint GetPeriodCount(TimeSpan periodTimeSpan)
        {
            // The count is the span in whole classified units: 48 h gives 2 days, and for Minute
            // the cast truncates, so 90 seconds gives 1.
            var periodType = GetPeriodType(periodTimeSpan);
            switch (periodType)
            {
                case PeriodType.Day:
                    return (uint) periodTimeSpan.TotalDays;
                case PeriodType.Hour:
                    return (uint) periodTimeSpan.TotalHours;
                default:
                    return (uint) periodTimeSpan.TotalMinutes;
            }
        }

        /// <summary>
        /// Возвращает период заданного типа.
        /// </summary>
        public static TimeSpan GetPeriodDuration(PeriodType periodType)
        {
            switch (periodType)
            {
                case PeriodType.Minute:
                    return TimeSpan.FromMinutes(1);
                case PeriodType.Hour:
                    return TimeSpan.FromHours(1);
                case PeriodType.Day:
                    return TimeSpan.FromDays(1);
                default:
                    throw new ArgumentOutOfRangeException(nameof(periodType), periodType, null);
            }
        }

        public static TimeSpan ScalePeriod(uint archivedSurveyCount, TimeSpan timeSpan)
        {
            // Multiplies the span by the count by way of seconds: one hour times 3 gives three
            // hours.
            return TimeSpan.FromSeconds(timeSpan.TotalSeconds * archivedSurveyCount);
        }
    }
}
