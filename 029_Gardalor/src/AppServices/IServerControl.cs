using System;
using Gardalor;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace AppServices
{
	/// <summary>
	/// The running server as ConfigLockHelper hands it to the other services: its core (state,
	/// archive, channels), id, ports, licence, settings, gateway, its events, and the lock taken
	/// while a config is applied.
	/// </summary>
	public interface IServerControl : IServerCore
	{
		bool IsRunning { get; }

		Guid ServerId { get; }

		ServerInfo2 ServerPorts { get; }

		LicParams LicenseParameters { get; }

		ServerSettings ServerSettings { get; }

		void ApplyServerSettings(ServerSettings settings);

		NetworkInfo GetGatewayServer();

		void GenerateEvent(CoreEvent coreEvent);

		bool TryLockConfigUpdate();

		void UnlockConfigUpdate();
	}
}
