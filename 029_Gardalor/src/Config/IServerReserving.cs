using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
	/// <summary>
	/// Failover reserving of the server: the channels it reserves for other servers, the changed
	/// ones, and whether it works as a reserve now (a reserved server stayed unavailable).
	/// </summary>
	public interface IServerReserving
	{
		bool IsReservedModeActived { get; }

		IEnumerable<SecChannel> AllReservedChannels { get; }

		IEnumerable<SecChannel> ChangedReservedChannels { get; }

		void UpdateServerUnavailableStatus(Guid serverId, bool isAvailable);
	}
}
