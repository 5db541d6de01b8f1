/*
 * Maps a chart step to a fixed length of time and rounds a timestamp down to the start of its step
 * bucket, keeping the timestamp's Kind. Step values not listed fall through, giving a zero length
 * or the time unchanged.
 */
using System;
using PlateRecognition.Report.Parking.Counting;

namespace PlateExport
{
    public static class ChartStepExtensions
    {
        public static TimeSpan ToDuration(this ChartStep step)
        {
            switch (step)
            {
                case ChartStep.Minute: return TimeSpan.FromMinutes(1);
                case ChartStep.TenMinutes: return TimeSpan.FromMinutes(10);
                case ChartStep.Hour: return TimeSpan.FromHours(1);
                case ChartStep.Day: return TimeSpan.FromDays(1);
                // A month is a flat 30 days here, while TruncateTo uses the real calendar month.
                case ChartStep.Month: return TimeSpan.FromDays(30);
            }
            return TimeSpan.Zero;
        }

        public static DateTime TruncateTo(this ChartStep step, DateTime time)
        {
            switch (step)
            {
                case ChartStep.Minute: return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0, time.Kind);
                // Integer division floors the minute to a multiple of ten, so 14:37:52 becomes
                // 14:30:00.
                case ChartStep.TenMinutes: return new DateTime(time.Year, time.Month, time.Day, time.Hour, (time.Minute / 10) * 10, 0, time.Kind);
                case ChartStep.Hour: return new DateTime(time.Year, time.Month, time.Day, time.Hour, 0, 0, time.Kind);
                case ChartStep.Day: return new DateTime(time.Year, time.Month, time.Day, 0, 0, 0, time.Kind);
                case ChartStep.Month: return new DateTime(time.Year, time.Month, 1, 0, 0, 0, time.Kind);
            }
            return time;
        }
    }
}
