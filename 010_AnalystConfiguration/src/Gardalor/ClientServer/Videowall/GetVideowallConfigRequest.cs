using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.Videowall
{
    [Serializable]

    public class GetVideowallConfigRequest : Gardalor.ClientServer.ServerRequest
    {
        public GetVideowallConfigRequest()
        {
        }

        public GetVideowallConfigRequest(ServerUrls _serverUrls, AuthInfo _authInfo)
        {
            ServerUrls = _serverUrls;
            AuthInfo = _authInfo;
        }

        public ServerUrls _serverUrls { get; set; }
        public AuthInfo _authInfo { get; set; }

        public string ServerUrl { get; set; }
    }
}
