using System;
using System.Collections.Generic;
using System.Linq;
using RequestProcessors;

namespace Gardalor.Config
{
    /// <summary>
    /// The analytics' scheduled tasks of a config: one per ScheduledReportTask with a period, its report
    /// action sending to the task's deliveries.
    /// </summary>
    public class AnalyticScheduledTasksProvider
    {
        private readonly CommonConfig _config;

        public AnalyticScheduledTasksProvider(CommonConfig config)
        {
            _config = config;
        }

        public List<AnalyticScheduledTask> GetTasks()
        {
            return (_config.ScheduledReports ?? new List<ScheduledReportTask>())
                .Where(t => t.PeriodMinutes > 0)
                .Select(t =>
                {
                    var task = new AnalyticScheduledTask
                    {
                        Id = t.Id, TaskName = t.TaskName, AnalyticId = t.AnalyticId,
                        FirstRunUtc = t.FirstRunUtc, Period = TimeSpan.FromMinutes(t.PeriodMinutes)
                    };
                    if (t.Deliveries != null && t.Deliveries.Count > 0 && t.ReportSettings != null)
                        task.Actions.Add(new SendScheduledReportAction(t));
                    return task;
                })
                .ToList();
        }
    }
}
