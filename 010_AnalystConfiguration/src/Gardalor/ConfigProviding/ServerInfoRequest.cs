using Gardalor.ClientServer;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ServerInfoRequest : Gardalor.ClientServer.ServerRequest
    {
        public ServerInfoRequest()
        {
        }

        public ServerInfoRequest(ServerUrls serverUrls)
        {
            ServerUrls = serverUrls;
        }

    }
}
