using System;
using Gardalor;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace AppServices
{
	/// <summary>
	/// The running server as ConfigLockHelper hands it to the other services: its id, ports,
	/// state, licence, archive, settings, gateway, its events, and the lock taken while a config
	/// is applied.
	/// </summary>
	public interface IServerControl
	{
		bool IsRunning { get; }

		Guid ServerId { get; }

		ServerInfo2 ServerPorts { get; }

		LicParams LicenseParameters { get; }

		ServerSettings ServerSettings { get; }

		/// <summary>The server's archive.</summary>
		DatabaseInfo GetArchive();

		void ApplyServerSettings(ServerSettings settings);

		NetworkInfo GetGatewayServer();

		void GenerateEvent(CoreEvent coreEvent);

		bool TryLockConfigUpdate();

		void UnlockConfigUpdate();
	}
}
