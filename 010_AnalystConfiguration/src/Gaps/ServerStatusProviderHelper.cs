using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ServerStatusProviderHelper
    {
        // <gen>
        public static dynamic GetServerInfo(ISingleServerConfigReader _serverConfigReader, IServerStatusService _serverStatusService, IServerReserving _serverReserving, ClientRequestContext _platformServicesProvider) { throw new NotImplementedException(); }
        // </gen>
    }
}
