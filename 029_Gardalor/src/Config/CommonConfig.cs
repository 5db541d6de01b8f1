using System.Collections.Generic;

namespace Gardalor.Config
{
	/// <summary>
	/// The shared settings of the system: its servers (this server first in a single-server
	/// config) and the monitoring settings.
	/// </summary>
	public partial class CommonConfig
	{
		public List<SecServer> Servers { get; set; } = new List<SecServer>();

		public MonitoringInfo MonitoringInfo { get; set; } = new MonitoringInfo();
	}
}
