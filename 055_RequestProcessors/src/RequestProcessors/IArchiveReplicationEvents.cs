/*
 * Extends a replication archive provider with events for availability changes, channel addition
 * and removal, and server config changes. It also exposes its sync state and methods that apply
 * license parameters and server states.
 */
using System;
using Gardalor.Common;
using Gardalor.ConfigProviding;
using ServerCore;

namespace RequestProcessors
{
    public interface IArchiveReplicationEvents : ServerCore.IReplicationArchiveProvider
    {
        event Action<AvailabilityStatus> AvailabilityChanged;
        event Action<System.Guid> ChannelAdded;
        event Action<System.Guid> ChannelRemoved;
        event Action<SingleServerConfig> ServerConfigChanged;
        ReplicationSyncState SyncState { get; }
        void ApplyLicense(Gardalor.Config.LicParams licParams);
        void UpdateServerStates(Gardalor.ServerStates serverStates);
    }
}
