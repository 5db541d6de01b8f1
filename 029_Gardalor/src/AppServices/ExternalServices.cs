using System;
using Gardalor;
using Gardalor.Config;

namespace AppServices
{
	/// <summary>
	/// The running server as other services see it: its id, ports, state, licence, archive,
	/// settings and gateway.
	/// </summary>
	public interface ExternalServices
	{
		bool IsRunning();

		Guid GetServerId();

		ServerInfo2 GetServerInfo();

		ServerStates GetServerState();

		LicParams GetLicense();

		DatabaseInfo GetStorageInfo();

		void SetSettings(ServerSettings settings);

		ServerSettings GetSettings();

		NetworkInfo GetNetworkInfo();
	}
}
