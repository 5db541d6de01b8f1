using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using Gardalor.ClientServer.Rtsp.Responses;
using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl
{
    public class RemoteConnectionInfo
    {
        public Guid ClientId { get; set; }
        public string UserName { get; set; }
        public string DisplayName { get; set; }
        public object ClientType { get; set; }
        public bool IpAddress { get; set; }
    }
}
