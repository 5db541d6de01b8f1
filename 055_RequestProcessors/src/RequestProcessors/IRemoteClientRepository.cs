/*
 * Keeps client ids together with names and connections: it looks up ids by name, lists a client's
 * connections, checks and registers which client owns a connection under a name, updates a
 * client's names, adds connections and removes all of a client's connections.
 */
namespace RequestProcessors
{
    internal interface IRemoteClientRepository
    {
        System.Collections.Generic.List<System.Guid> FindIdsByName(string name);
        System.Collections.Generic.List<Gardalor.ClientServer.RemoteClientControl.RemoteConnectionInfo> GetConnections(System.Guid clientId);
        bool IsConnectionOwned(string name, System.Guid clientId, System.Guid connectionId);
        void RegisterConnection(string name, System.Guid clientId, System.Guid connectionId);
        void UpdateNames(System.Collections.Generic.List<string> names, System.Guid clientId);
        void AddConnections(System.Guid clientId, System.Collections.Generic.IEnumerable<Gardalor.ClientServer.RemoteClientControl.RemoteConnectionInfo> connections);
        void RemoveAllConnections(System.Guid clientId);
    }
}
