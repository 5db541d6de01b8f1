using Gardalor.ClientServer.RemoteClientControl.Processors;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    public interface IPortNotifier
    {
        List<RemoteConnectionInfo> GetClientConnections();
    }
}
