using System;
using System.Collections.Generic;
using System.Linq;
using Abstractions;
using ServerCore;

namespace Gardalor.Config
{
    /// <summary>
    /// The scheduled tasks of a schedule and their next run: a task first runs at its FirstRunUtc (or, when
    /// that is past, at the next whole period after it) and then every period. Each check hands the report
    /// action of every task that is due to ReportGenerationDue. Missed runs are not made up.
    /// </summary>
    public class SchedulePool
    {
        private readonly Dictionary<AnalyticScheduledTask, DateTime> _nextRuns;
        private readonly ComponentLogger _log;
        private bool _terminated;

        public SchedulePool(Guid serverId, List<ScheduledTask> tasks, string logName, string loadMessage, string lastRunsMessage)
        {
            _log = AppServices.Logger.GetLogger(logName);
            var now = DateTime.UtcNow;
            _nextRuns = tasks.OfType<AnalyticScheduledTask>().Where(t => t.Period > TimeSpan.Zero).ToDictionary(t => t, t => NextRun(t, now));
            _log.Info(loadMessage + ": " + _nextRuns.Count);
        }

        public event Action<ISendScheduledReportAction> ReportGenerationDue;

        private static DateTime NextRun(AnalyticScheduledTask task, DateTime now)
        {
            if (task.FirstRunUtc >= now)
                return task.FirstRunUtc;
            var periods = (now - task.FirstRunUtc).Ticks / task.Period.Ticks + 1;
            return task.FirstRunUtc + TimeSpan.FromTicks(task.Period.Ticks * periods);
        }

        public void StartTasksFromPoolIfNeed()
        {
            if (_terminated)
                return;
            var now = DateTime.UtcNow;
            foreach (var task in _nextRuns.Where(t => t.Value <= now).Select(t => t.Key).ToList())
            {
                _nextRuns[task] = NextRun(task, now);
                _log.Info($"Scheduled task {task.TaskName} ({task.Id}) is due");
                if (task.ReportAction != null)
                    ReportGenerationDue?.Invoke(task.ReportAction);
            }
        }

        public void Terminate()
        {
            _terminated = true;
        }
    }
}
