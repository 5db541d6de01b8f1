using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class CommonConfigRequest : Gardalor.ClientServer.ServerRequest
    {
        public string ServerUrl { get; set; }
        public ClientsConfigPriority ClientsConfigPriority { get; set; }
    }
}
