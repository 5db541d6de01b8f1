using System;
using Gardalor;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class GetFullZippedConfigRequest : Gardalor.ClientServer.ServerRequest
    {
        public GetFullZippedConfigRequest()
        {
        }

        public GetFullZippedConfigRequest(ServerUrls serverUrls, AuthInfo authInfo) : base(serverUrls, authInfo)
        {
        }
    }
}
