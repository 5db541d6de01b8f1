using System;

namespace RequestProcessors
{
    public interface IScheduledReportSettingsForSend
    {
    }
}
