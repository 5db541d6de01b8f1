using System;
using Gardalor.ScheduledReports;

namespace RequestProcessors
{
    /// <summary>A report saved as files into the folder FilePath.</summary>
    public class FileScheduledReportSettingsForSend : IScheduledReportSettingsForSend
    {
        public Guid AnalystId { get; set; }

        public ScheduledReportSenderType SenderType => ScheduledReportSenderType.File;

        public IScheduledReportSettings ReportSettings { get; set; }

        public string FilePath { get; set; }
    }
}
