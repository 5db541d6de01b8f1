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

        public GetStorageCommonConfigInfoRequest(ServerUrls serverUrls, AuthInfo authInfo) : base(serverUrls, authInfo)
        {
        }

        public string ServerUrl { get; set; }
    }
}
