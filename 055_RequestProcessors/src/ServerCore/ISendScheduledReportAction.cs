using System;
using System.Collections.Generic;
using RequestProcessors;

namespace ServerCore
{
    /// <summary>
    /// The action of a scheduled task that sends its analytic's report: one settings entry per sending
    /// (mail or folder), over the period that ends when it is called.
    /// </summary>
    public interface ISendScheduledReportAction
    {
        Guid ActionId { get; set; }

        List<IScheduledReportSettingsForSend> CreateReportSettingsForSend();
    }
}
