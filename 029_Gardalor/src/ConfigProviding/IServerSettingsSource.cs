using Gardalor.Config;

namespace Gardalor.ConfigProviding
{
	/// <summary>A reader of this server's stored settings that also keeps its server settings.</summary>
	public interface IServerSettingsSource
	{
		/// <summary>The server settings, or null when there are none or they cannot be read.</summary>
		ServerSettings TryGetServerSettings();
	}
}
