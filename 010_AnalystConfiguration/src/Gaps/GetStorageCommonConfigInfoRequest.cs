using Gardalor.ClientServer;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class GetStorageCommonConfigInfoRequest : Gardalor.ClientServer.ServerRequest
    {
        public GetStorageCommonConfigInfoRequest()
        {
        }

        public GetStorageCommonConfigInfoRequest(ServerUrls _serverUrls, AuthInfo _authInfo)
        {
            _serverUrls = _serverUrls;
            _authInfo = _authInfo;
        }

        public ServerUrls _serverUrls { get; set; }
        public AuthInfo _authInfo { get; set; }

        // <gen>
        public string ServerUrl { get; set; }
        // </gen>
    }
}
