using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class GetTimedServersConnectionsInfoRequest : Gardalor.ClientServer.ServerRequest
    {
        // <gen>
        public string ServerUrl { get; set; }
        // </gen>
    }
}
