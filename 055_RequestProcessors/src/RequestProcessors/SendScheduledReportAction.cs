using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Action_;
using Gardalor.Config;
using Gardalor.ScheduledReports;
using Gardalor.ScheduledReports.Common;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// The report action of a scheduled report task: each call gives one settings entry per delivery, the
    /// analytic's report settings (read anew from the task's bytes) over the task's period up to now.
    /// </summary>
    public class SendScheduledReportAction : IAction, ISendScheduledReportAction
    {
        private readonly ScheduledReportTask _task;

        public SendScheduledReportAction(ScheduledReportTask task)
        {
            _task = task;
            ActionId = task.Id;
        }

        public Guid ActionId { get; set; }

        public IActionHost Host { get; private set; }

        public void Initialize(IActionHost host)
        {
            Host = host;
        }

        public bool IsConfigurated => _task.ReportSettings != null && _task.Deliveries.Count > 0;

        public string Description => _task.TaskName;

        public bool IsChannelIndependent => true;

        public List<IScheduledReportSettingsForSend> CreateReportSettingsForSend()
        {
            var end = DateTime.UtcNow;
            return _task.Deliveries.Select(delivery =>
            {
                var settings = (IScheduledReportSettings)Gardalor.Util.SerializationHelper.Deserialize(_task.ReportSettings);
                settings.Period = new ReportPeriod(end, TimeSpan.FromMinutes(_task.PeriodMinutes));
                if (settings.ChannelIds == null)
                    settings.ChannelIds = new List<Guid>();
                if (!delivery.ToMail)
                    return (IScheduledReportSettingsForSend)new FileScheduledReportSettingsForSend { AnalystId = _task.AnalyticId, ReportSettings = settings, FilePath = delivery.FilePath };
                return new MailScheduledReportSettingsForSend
                {
                    AnalystId = _task.AnalyticId,
                    ReportSettings = settings,
                    MailInfo = new MailInfo { From = delivery.From, To = delivery.To, Subject = delivery.Subject },
                    SmtpServer = new SmtpServerSettings { ServerAdress = delivery.SmtpServer, Port = delivery.SmtpPort, UseSsl = delivery.UseSsl, Login = delivery.Login, Password = delivery.Password }
                };
            }).ToList();
        }
    }
}
