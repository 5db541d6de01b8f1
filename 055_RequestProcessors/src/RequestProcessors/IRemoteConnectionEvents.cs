/*
 * Subscribes and unsubscribes listeners for connection changes, and renames a connection by its
 * id. Listeners receive a list of connection infos.
 */
using System;

namespace RequestProcessors
{
    internal interface IRemoteConnectionEvents
    {
        void SubscribeConnectionsChanged(Action<System.Collections.Generic.List<Gardalor.ClientServer.RemoteClientControl.RemoteConnectionInfo>> listener);
        void UnsubscribeConnectionsChanged(Action<System.Collections.Generic.List<Gardalor.ClientServer.RemoteClientControl.RemoteConnectionInfo>> listener);
        void RenameConnection(System.Guid connectionId, string name);
    }
}
