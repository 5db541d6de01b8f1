using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.RealTimeFrameProviding;

namespace AppServices
{
	/// <summary>
	/// The running server as other server components see it.
	/// </summary>
	public interface IServerCore
	{
		object SettingsLock { get; }

		object MulticastServer { get; }

		ServerStates ServerState { get; }

		/// <summary>
		/// Takes the saved server state with the access; ResetState gives it back.
		/// </summary>
		ServerStateSaveable GetSaveableState(ServerStateAccess access);

		void ResetState();

		/// <summary>The server's archive.</summary>
		DatabaseInfo GetArchive();

		RealTimeCameraChannel GetRealTimeChannel(Guid channelId);

		/// <summary>
		/// The channel among the first channelsCount real-time channels, less the disabled ones.
		/// </summary>
		RealTimeCameraChannel GetRealTimeChannel(Guid channelId, int channelsCount);

		IEnumerable<RealTimeCameraChannel> GetAllRealTimeChannels();
	}
}
