using System;
using System.Collections.Generic;
using System.Linq;
using ServerCore;

namespace Gardalor.Config
{
    /// <summary>
    /// A scheduled task of an analytic (from the config's ScheduledReports): when it runs (from FirstRunUtc,
    /// every Period) and its actions, of which the report action sends the analytic's report.
    /// </summary>
    public class AnalyticScheduledTask : ScheduledTask
    {
        public Guid AnalyticId { get; set; }

        public DateTime FirstRunUtc { get; set; }

        public TimeSpan Period { get; set; }

        public List<object> Actions { get; set; } = new List<object>();

        public ISendScheduledReportAction ReportAction => Actions.OfType<ISendScheduledReportAction>().FirstOrDefault();

        /// <summary>Set once the task was handed to a schedule.</summary>
        public bool WasScheduled { get; set; }
    }
}
