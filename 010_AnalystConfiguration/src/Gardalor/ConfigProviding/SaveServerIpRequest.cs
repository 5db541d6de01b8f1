using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class SaveServerIpRequest : Gardalor.ClientServer.CommandRequest
    {
        public string ServerUrl { get; set; }
        public Guid ChangedServerId { get; set; }
        public string ChangedServerIp { get; set; }
    }
}
