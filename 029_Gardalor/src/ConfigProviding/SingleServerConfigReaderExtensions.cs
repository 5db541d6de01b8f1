using System;
using System.Linq;

namespace Gardalor.ConfigProviding
{
	/// <summary>
	/// This server's id as its stored settings give it: the first server of its config (a
	/// single-server config lists this server first).
	/// </summary>
	public static class SingleServerConfigReaderExtensions
	{
		/// <summary>This server's id, or Guid.Empty while it has no config.</summary>
		public static Guid TryGetServerId(this ISingleServerConfigReader reader)
		{
			var server = reader.TryGetSingleServerConfig()?.Config?.Servers.FirstOrDefault();
			return server == null ? Guid.Empty : server.Id;
		}

		/// <summary>This server's settings, when the reader keeps them (see IServerSettingsSource); else null.</summary>
		public static Gardalor.Config.ServerSettings TryGetServerSettings(this ISingleServerConfigReader reader)
		{
			return (reader as IServerSettingsSource)?.TryGetServerSettings();
		}

		/// <summary>
		/// This server's ports: the reader that keeps them (IServerIdentity) answers; another reader knows
		/// none (default ports, HTTP 8080 and HTTPS 443).
		/// </summary>
		public static global::ServerCore.PortPair GetPortSettings(this ISingleServerConfigReader reader) =>
			reader is global::ServerCore.IServerIdentity identity ? identity.GetPortSettings() : new global::ServerCore.PortPair(8080, 443);
	}
}
