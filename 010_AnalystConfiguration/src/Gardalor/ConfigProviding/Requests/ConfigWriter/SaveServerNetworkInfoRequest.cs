using Gardalor.ClientServer.Videowall;
using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding.Requests.ConfigWriter
{
    [Serializable]

    public class SaveServerNetworkInfoRequest : Gardalor.ClientServer.CommandRequest
    {
        public string ServerUrl { get; set; }
        public Guid ChangedServerId { get; set; }
        public ServerNetworkInfo ServerNetworkInfo { get; set; }
    }
}
