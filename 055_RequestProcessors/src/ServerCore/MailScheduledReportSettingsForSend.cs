using System;
using Gardalor.ScheduledReports;
using RequestProcessors;

namespace ServerCore
{
    /// <summary>A report sent by mail: the message's addresses and subject, and the SMTP server to send it through.</summary>
    public class MailScheduledReportSettingsForSend : IScheduledReportSettingsForSend
    {
        public Guid AnalystId { get; set; }

        public ScheduledReportSenderType SenderType => ScheduledReportSenderType.Mail;

        public IScheduledReportSettings ReportSettings { get; set; }

        public MailInfo MailInfo { get; set; }

        public SmtpServerSettings SmtpServer { get; set; }
    }

    /// <summary>The sender, the receivers (separated by ',' or ';') and the subject of a mail.</summary>
    public class MailInfo
    {
        public string From { get; set; }

        public string To { get; set; }

        public string Subject { get; set; }
    }

    /// <summary>An SMTP server: its address, port, whether it talks SSL from the start, and the sign-in (none when Login is empty).</summary>
    public class SmtpServerSettings
    {
        public string ServerAdress { get; set; }

        public int Port { get; set; }

        public bool UseSsl { get; set; }

        public string Login { get; set; }

        public string Password { get; set; }
    }
}
