using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using Gardalor.ClientServer.Rtsp.Responses;
using System;
using System.Collections.Generic;
using ServerCore;

namespace ServerCore
{
    public class ClientConnectionRequest
    {
        public string IpAddress { get; set; }
        public bool HostName { get; set; }
        public ClientType ClientType { get; set; }
        public Guid ClientId { get; set; }
    }
}
