using System;
using Gardalor.ScheduledReports;

namespace RequestProcessors
{
    /// <summary>
    /// One report to build and send: the analytic that builds it, its report settings (period, channels,
    /// form) and how it is sent.
    /// </summary>
    public interface IScheduledReportSettingsForSend
    {
        Guid AnalystId { get; }

        ScheduledReportSenderType SenderType { get; }

        IScheduledReportSettings ReportSettings { get; set; }
    }

    /// <summary>How a scheduled report is sent.</summary>
    public enum ScheduledReportSenderType
    {
        Mail,
        File
    }
}
