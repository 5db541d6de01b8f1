using AppEnvironment;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using System;
using System.Collections.Generic;
using Gardalor.ClientServer.RemoteClientControl;
using Logging;

namespace ServerCore
{
    /// <summary>The client connections of signed-in users, as the connection trackers keep them.</summary>
    public interface ConnectionRegistry
    {
        List<RemoteConnectionInfo> GetAllConnections();
        List<RemoteConnectionInfo> GetClientConnections();
        List<Guid> GetUserConnections(string userName);
        void RemoveUserConnections(List<string> userNames);
        void Subscribe(Action<List<RemoteConnectionInfo>> listener);
        /// <summary>Renews the idle deadline of the client's connection for the user.</summary>
        void KeepAlive(Guid clientId, string userName);
        void KeepClientAliveByToken(ClientData clientData, Gardalor.Config.User user);
    }
}
