using System;

namespace PeopleCountingPlugin
{
    public partial class ReportFileNamer
    {
        /// <summary>
        /// The file holds the counts of the period the time falls in: its name parses to a period start
        /// that is in the same period (local time) as the time.
        /// </summary>
        public bool IsFileOfPeriod(string filePath, DateTime time)
        {
            var periodStart = ParsePeriodStart(filePath);
            return periodStart.HasValue && !IsNewPeriod(periodStart.Value, time.ToLocalTime(), _periodDuration);
        }
    }
}
