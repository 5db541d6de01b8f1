using Gardalor.ClientServer;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class GetStorageStatusRequest
    {
        public GetStorageStatusRequest()
        {
        }

        public GetStorageStatusRequest(ServerUrls _serverUrls, AuthInfo _authInfo)
        {
            _serverUrls = _serverUrls;
            _authInfo = _authInfo;
        }

        public ServerUrls _serverUrls { get; set; }
        public AuthInfo _authInfo { get; set; }

        // <gen>
        public object Lifetime { get; set; }
        public int TimeoutMs { get; set; }
        public void SetServerUrls(object serverUrls) { throw new NotImplementedException(); }
        // </gen>
    }
}
