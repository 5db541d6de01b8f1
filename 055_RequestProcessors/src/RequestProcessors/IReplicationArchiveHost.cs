/*
 * Gives the replication archive for a port pair, or the default one.
 */
using Logging;
using ServerCore;

namespace RequestProcessors
{
    public interface IReplicationArchiveHost : IAnalyticsLifecycle
    {
        IArchiveReplicationEvents GetArchiveReplication(PortPair portPair);
        IArchiveReplicationEvents GetDefaultArchiveReplication();
    }
}
