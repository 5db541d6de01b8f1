using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    [Serializable]

    public class ServerIsAvailableRequest
    {
        public ServerIsAvailableRequest()
        {
        }

        public ServerIsAvailableRequest(object getServerUrls)
        {
            GetServerUrls = getServerUrls;
        }

        public object GetServerUrls { get; set; }

        // <gen>
        public int TimeoutMs { get; set; }
        // </gen>
    }
}
