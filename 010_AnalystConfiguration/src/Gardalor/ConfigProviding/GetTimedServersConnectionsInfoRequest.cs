using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class GetTimedServersConnectionsInfoRequest : Gardalor.ClientServer.ServerRequest
    {
        public string ServerUrl { get; set; }
    }
}
