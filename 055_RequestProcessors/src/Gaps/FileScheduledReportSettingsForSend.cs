using System;

namespace RequestProcessors
{
    public class FileScheduledReportSettingsForSend
    {
    }
}
