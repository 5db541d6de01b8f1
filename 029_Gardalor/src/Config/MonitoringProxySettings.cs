using Gardalor.ClientServer;

namespace Gardalor.Config
{
	/// <summary>
	/// Monitoring through a proxy server: when enabled, data goes to the proxy's URLs instead of the
	/// monitoring URL.
	/// </summary>
	public class MonitoringProxySettings
	{
		public bool IsProxyServerEnabled { get; set; }

		public ServerUrls ProxyServerUrls { get; set; }
	}
}
