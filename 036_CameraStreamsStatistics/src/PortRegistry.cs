using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ServiceHosting;

namespace CameraStreamsStatistics
{
	/// <summary>
	/// Ports the running host has taken, by name (e.g. GATEWAY_PORT); a later port under the same name replaces the earlier one.
	/// </summary>
	public class PortRegistry
	{
		private readonly Dictionary<string, int> _ports = new Dictionary<string, int>();

		public void RegisterPort(int port, string name)
		{
			lock (_ports)
				_ports[name] = port;
		}

	}

	public static class PortRegistryExtensions
	{
		private static readonly ConditionalWeakTable<ServiceHost, PortRegistry> Registries = new ConditionalWeakTable<ServiceHost, PortRegistry>();

		public static PortRegistry GetPortRegistry(this ServiceHost host)
		{
			return Registries.GetOrCreateValue(host);
		}
	}
}
