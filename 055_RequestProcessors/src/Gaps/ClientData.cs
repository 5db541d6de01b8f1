using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using ServerCore;
using Gardalor.ClientServer.Rtsp.Responses;
using System;
using System.Collections.Generic;

namespace Logging
{
    public class ClientData
    {
        public Guid ClientAddress { get; set; }
        public bool ClientPort { get; set; }
        public bool ClientIp { get; set; }
        public bool KYi3fsycUEY { get; set; }
    }
}
