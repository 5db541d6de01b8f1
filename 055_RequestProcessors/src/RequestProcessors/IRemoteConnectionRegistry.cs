/*
 * Tracks the remote connections of clients: it adds a client's connection list, removes
 * connections by client or by list, and checks whether a user may reach a channel through a
 * client.
 */
using Logging;

namespace RequestProcessors
{
    internal interface IRemoteConnectionRegistry : IAnalyticsLifecycle
    {
        void RemoveConnection(System.Guid clientId);
        void RemoveConnections(System.Collections.Generic.List<Gardalor.ClientServer.RemoteClientControl.RemoteConnectionInfo> connections, System.Guid clientId);
        bool CanAccess(Gardalor.Config.User user, System.Guid clientId, System.Guid channelId);
        void AddConnections(System.Guid clientId, System.Collections.Generic.List<Gardalor.ClientServer.RemoteClientControl.RemoteConnectionInfo> connections);
    }
}
