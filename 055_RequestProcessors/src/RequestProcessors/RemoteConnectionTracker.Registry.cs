using System;
using System.Collections.Generic;
using Gardalor.ClientServer.RemoteClientControl;
using Logging;
using AppEnvironment;

namespace RequestProcessors
{
    /// <summary>ConnectionRegistry under the names its callers use, on the tracker's own members.</summary>
    internal partial class RemoteConnectionTracker
    {
        public List<RemoteConnectionInfo> GetClientConnections() => GetAllConnections();
        public List<Guid> GetUserConnections(string userName) => GetClientIdsForUser(userName);
        public void Subscribe(Action<List<RemoteConnectionInfo>> listener) => AddConnectionsChangedListener(listener);
        public void KeepAlive(Guid clientId, string userName) => TrackUserConnection(clientId, userName);
        public void KeepClientAliveByToken(ClientData clientData, Gardalor.Config.User user) => TrackUserConnection(clientData.ClientId, user.Name);
    }
}
