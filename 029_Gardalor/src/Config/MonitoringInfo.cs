using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
	/// <summary>
	/// Monitoring settings: whether the servers report to the monitoring server, which of them do,
	/// where and how often they push, and the account they push with.
	/// </summary>
	public class MonitoringInfo
	{
		public bool MonitoringIsEnabled { get; set; }

		public string MonitoringUrl { get; set; }

		public string MonitoringUserName { get; set; }

		public string MonitoringPass { get; set; }

		public int MonitoringPushIntervalMs { get; set; }

		public List<Guid> ServerForMonitoring { get; set; } = new List<Guid>();

		public MonitoringProxySettings ProxySettings { get; set; } = new MonitoringProxySettings();
	}
}
