using System;
using System.Collections.Generic;
using Gardalor.ClientServer;

namespace Gardalor.Config
{
	[Serializable]
	public class MonitoringInfo
	{
		public bool MonitoringIsEnabled { get; set; }

		public string MonitoringUrl { get; set; }

		public string MonitoringUserName { get; set; }

		public string MonitoringPass { get; set; }

		public int MonitoringPushIntervalMs { get; set; }

		public List<Guid> ServerForMonitoring { get; set; } = new List<Guid>();

		public MonitoringProxySettings ProxySettings { get; set; } = new MonitoringProxySettings();

		/// <summary>Whether a server joining the system is monitored from the start.</summary>
		public bool MonitoringNewServerEnabled { get; set; }
	}

	[Serializable]
	public class MonitoringProxySettings
	{
		public bool IsProxyServerEnabled { get; set; }

		public ServerUrls ProxyServerUrls { get; set; }

		/// <summary>The server of the system the monitoring reports go through.</summary>
		public Guid ProxyServerId { get; set; }
	}
}
