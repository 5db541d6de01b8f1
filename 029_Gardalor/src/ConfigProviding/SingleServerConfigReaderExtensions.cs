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
	}
}
