/*
 * Checks asynchronously whether a client may reach a channel for a user, and pushes a client's
 * list of connections.
 */
using Logging;

namespace RequestProcessors
{
    internal interface IRemoteClientControl : IAnalyticsLifecycle
    {
        System.Threading.Tasks.Task<bool> CheckAccessAsync(System.Guid clientId, System.Guid channelId, Gardalor.Config.User user);
        System.Threading.Tasks.Task NotifyConnectionsAsync(System.Guid clientId, System.Collections.Generic.List<Gardalor.ClientServer.RemoteClientControl.RemoteConnectionInfo> connections);
    }
}
