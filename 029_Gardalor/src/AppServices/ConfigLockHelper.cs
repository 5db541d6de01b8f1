using System;
using Gardalor;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;

namespace AppServices
{
	/// <summary>
	/// The services' access to the running server, registered by the server when it starts.
	/// A config apply takes the server's config-update lock (TakeOverSynchronization), goes on only
	/// if it got it (ShouldPerformSynchronization) and releases it (Release) on the same thread.
	/// </summary>
	public static class ConfigLockHelper
	{
		private static volatile IServerControl _server;

		[ThreadStatic]
		private static bool _synchronizationTaken;

		public static void Register(IServerControl server)
		{
			_server = server ?? throw new ArgumentNullException(nameof(server));
		}

		private static IServerControl Server
		{
			get
			{
				var server = _server;
				if (server == null)
					throw new InvalidOperationException("No server is registered.");
				return server;
			}
		}

		public static bool IsRunning()
		{
			var server = _server;
			return server != null && server.IsRunning;
		}

		public static Guid GetServerId()
		{
			return Server.ServerId;
		}

		public static ServerInfo2 GetServerInfo()
		{
			return Server.ServerPorts;
		}

		/// <summary>A channel is available when the server runs it now.</summary>
		public static bool IsChannelAvailable(Guid channelId)
		{
			var server = _server;
			return server != null && server.GetRealTimeChannel(channelId) != null;
		}

		/// <summary>The raw frames of a running channel: the channel itself (null when it does not run).</summary>
		public static IRawFramesProvider CreateFrameProvider(Guid channelId)
		{
			return _server?.GetRealTimeChannel(channelId);
		}

		public static ServerStates GetServerState()
		{
			return Server.ServerState;
		}

		public static LicParams GetLicense()
		{
			return Server.LicenseParameters;
		}

		public static DatabaseInfo GetStorageInfo()
		{
			return Server.GetArchive();
		}

		public static void SetSettings(ServerSettings settings)
		{
			Server.ApplyServerSettings(settings);
		}

		public static ServerSettings GetSettings()
		{
			return Server.ServerSettings;
		}

		public static NetworkInfo GetNetworkInfo()
		{
			return Server.GetGatewayServer();
		}

		public static void RaiseEvent(CoreEvent coreEvent)
		{
			Server.GenerateEvent(coreEvent);
		}

		public static void PublishEvent(CoreEvent coreEvent)
		{
			Server.GenerateEvent(coreEvent);
		}

		public static void TakeOverSynchronization()
		{
			_synchronizationTaken = Server.TryLockConfigUpdate();
		}

		public static bool ShouldPerformSynchronization()
		{
			return _synchronizationTaken;
		}

		public static void Release()
		{
			if (!_synchronizationTaken)
				return;
			_synchronizationTaken = false;
			Server.UnlockConfigUpdate();
		}
	}
}
