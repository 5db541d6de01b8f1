using System.Collections.Generic;
using System.Linq;
using AppEnvironment;
using Gardalor.ClientServer.RemoteClientControl.Processors;

namespace Gardalor.ConfigProviding
{
    /// <summary>
    /// The clients connected to this server (the client sessions the server keeps): their connection
    /// info, as the connected-clients report sends it to the config storage.
    /// </summary>
    public class ConnectedClients : IPortNotifier
    {
        public List<RemoteConnectionInfo> GetClientConnections() =>
            ProcessorRegistry.GetAllSessions().Values
                .Select(session => session.GetEventTranslator() as IRequestProcessorInfo)
                .Where(client => client != null)
                .Select(client => (RemoteConnectionInfo)client.GetMonitorInfo())
                .Where(info => info != null)
                .ToList();
    }
}
