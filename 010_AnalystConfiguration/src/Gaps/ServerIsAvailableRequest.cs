using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    [Serializable]

    public class ServerIsAvailableRequest : Gardalor.ClientServer.ServerRequest
    {
        public ServerIsAvailableRequest()
        {
        }

        public ServerIsAvailableRequest(dynamic getServerUrls)
        {
            GetServerUrls = getServerUrls;
        }

        public dynamic GetServerUrls { get; set; }

        // <gen>
        // </gen>
    }
}
