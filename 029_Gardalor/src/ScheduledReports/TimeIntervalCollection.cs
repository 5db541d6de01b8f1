using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Action_;

namespace Gardalor.ScheduledReports
{
    /// <summary>
    /// The time-of-day intervals of a report, joined where they overlap or touch, in order of
    /// their start; ToDisplayString gives them as "08:00-12:00, 13:00-18:00".
    /// </summary>
    public class TimeIntervalCollection
    {
        private readonly List<TimeInterval> intervals = new List<TimeInterval>();

        public TimeIntervalCollection(IEnumerable<TimeInterval> timeIntervals)
        {
            if (timeIntervals == null)
                return;

            foreach (var interval in timeIntervals.Where(i => i != null).OrderBy(i => i.TimeFrom))
            {
                var last = intervals.Count > 0 ? intervals[intervals.Count - 1] : null;
                if (last != null && interval.TimeFrom.Ticks - last.TimeTo.Ticks <= 1)
                    intervals[intervals.Count - 1] = last.Unite(interval);
                else
                    intervals.Add(interval.GetCopy());
            }
        }

        public IReadOnlyList<TimeInterval> Intervals => intervals;

        public string ToDisplayString()
        {
            return string.Join(", ", intervals.Select(i => i.TimeFrom.ToString("HH:mm") + "-" + i.TimeTo.ToString("HH:mm")));
        }
    }
}
