using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl
{
    [Serializable]

    public class SystemRemoteClientsInfoRequest : Gardalor.ClientServer.ServerRequest
    {
        public SystemRemoteClientsInfoRequest()
        {
        }

        public SystemRemoteClientsInfoRequest(ServerUrls _serverUrls, AuthInfo _authInfo)
        {
            ServerUrls = _serverUrls;
            AuthInfo = _authInfo;
        }

        public ServerUrls _serverUrls { get; set; }
        public AuthInfo _authInfo { get; set; }

        public string ServerUrl { get; set; }
    }
}
