using System;

namespace ServerCore
{
    public class MailScheduledReportSettingsForSend
    {
    }
}
