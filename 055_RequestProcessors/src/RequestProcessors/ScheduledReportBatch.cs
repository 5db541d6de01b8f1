/*
 * Groups the work for one scheduled report: its id, the settings still to send, and the runners
 * whose results are pending. Both bags start empty and take concurrent adds.
 */
using System;
using System.Collections.Concurrent;
using Gardalor.ScheduledReports;

namespace RequestProcessors
{
    internal class ScheduledReportBatch
    {
        public Guid ReportId { get; set; }

        public ConcurrentBag<IScheduledReportSettingsForSend> SettingsToSend { get; set; }

        public ConcurrentBag<ScheduledReportRunner2> PendingResults { get; set; }

        public ScheduledReportBatch(Guid reportId)
        {
            ReportId = reportId;
            SettingsToSend = new ConcurrentBag<IScheduledReportSettingsForSend>();
            PendingResults = new ConcurrentBag<ScheduledReportRunner2>();
        }
    }
}
