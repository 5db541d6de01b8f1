using Gardalor.ClientServer;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class GetStorageStatusRequest : Gardalor.ClientServer.ServerRequest
    {
        public GetStorageStatusRequest()
        {
        }

        public GetStorageStatusRequest(ServerUrls _serverUrls, AuthInfo _authInfo)
        {
            ServerUrls = _serverUrls;
            AuthInfo = _authInfo;
        }

        public ServerUrls _serverUrls { get; set; }
        public AuthInfo _authInfo { get; set; }

    }
}
