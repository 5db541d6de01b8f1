using Gardalor.ClientServer;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ServerInfoRequest
    {
        public ServerInfoRequest()
        {
        }

        public ServerInfoRequest(object serverUrls)
        {
            ServerUrls = serverUrls;
        }

        public ServerUrls ServerUrls { get; set; }

    }
}
