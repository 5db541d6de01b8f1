/*
 * Reports the current server state and raises notifications when availability, a single server's
 * configuration, or a server's reset or removal changes.
 */
using System;

using Gardalor;
using Gardalor.Common;
using Gardalor.ConfigProviding;

using AccessRules;

namespace AnalystConfiguration
{
    internal interface IServerStateNotifier : IAccessRule
    {
        ServerStates ServerState();

        void NotifyAvailabilityChanged(AvailabilityStatus status);

        void NotifyServerConfigChanged(SingleServerConfig config);

        void NotifyServerReset(Guid serverId);

        void NotifyServerRemoved(Guid serverId);
    }
}
