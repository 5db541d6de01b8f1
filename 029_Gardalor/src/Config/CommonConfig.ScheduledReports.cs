using System.Collections.Generic;

namespace Gardalor.Config
{
	/// <summary>
	/// The analytics' scheduled reports of the config (055's ScheduledReportRunner runs them).
	/// </summary>
	public partial class CommonConfig
	{
		public List<ScheduledReportTask> ScheduledReports { get; set; } = new List<ScheduledReportTask>();
	}
}
