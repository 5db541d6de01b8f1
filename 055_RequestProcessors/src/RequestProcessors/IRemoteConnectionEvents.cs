using System;

namespace RequestProcessors
{
    /// <summary>
    /// Raises an event with the list of connections when they change.
    /// </summary>
    internal interface IRemoteConnectionEvents
    {
        event Action<System.Collections.Generic.List<Gardalor.ClientServer.RemoteClientControl.RemoteConnectionInfo>> ConnectionsChanged;
        void RenameConnection(System.Guid connectionId, string name);
    }
}
