using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
	/// <summary>
	/// A report an analytic builds on a schedule, as the XML config keeps it: from FirstRunUtc on, every
	/// PeriodMinutes, over the PeriodMinutes before the run; the analytic's own report settings are the bytes
	/// of SerializationHelper (its IScheduledReportSettings); each delivery sends the report by mail or to a folder.
	/// </summary>
	[Serializable]
	public class ScheduledReportTask
	{
		public Guid Id { get; set; }

		public string TaskName { get; set; }

		public Guid AnalyticId { get; set; }

		public DateTime FirstRunUtc { get; set; }

		public int PeriodMinutes { get; set; }

		public byte[] ReportSettings { get; set; }

		public List<ScheduledReportDelivery> Deliveries { get; set; } = new List<ScheduledReportDelivery>();
	}

	/// <summary>
	/// Where a scheduled report goes: to the mail addresses through the SMTP server (ToMail), else as files
	/// into the folder FilePath.
	/// </summary>
	[Serializable]
	public class ScheduledReportDelivery
	{
		public bool ToMail { get; set; }

		public string FilePath { get; set; }

		public string SmtpServer { get; set; }

		public int SmtpPort { get; set; } = 25;

		public bool UseSsl { get; set; }

		public string Login { get; set; }

		public string Password { get; set; }

		public string From { get; set; }

		public string To { get; set; }

		public string Subject { get; set; }
	}
}
