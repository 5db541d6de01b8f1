using System;

namespace Gardalor.ConfigProviding.Requests.Server.ArchiveInfo
{
	/// <summary>Builds the archive-information request the replication asks other servers with.</summary>
	public interface IArchiveInfoRequestCreator
	{
		Guid GetServerId();
	}

	/// <summary>The archive-information request of this machine's server, from its stored settings.</summary>
	public class ServerAppArchiveInfoRequestCreator : IArchiveInfoRequestCreator
	{
		private readonly ISingleServerConfigReader _settingsReader;

		public ServerAppArchiveInfoRequestCreator(ISingleServerConfigReader settingsReader)
		{
			_settingsReader = settingsReader;
		}

		public Guid GetServerId() => _settingsReader.TryGetServerId();
	}
}
