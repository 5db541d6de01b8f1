using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;

namespace ServerCore
{
    public class NetworkAdapterInfo
    {
        public string ServiceName { get; set; }
        public string MacAddress { get; set; }
        public bool? IsDhcpEnabled { get; set; }
        public object ConfIpAddresses { get; set; }
        public object ConfIpSubnets { get; set; }
        public object ConfDefaultIpGateways { get; set; }
        public bool ConfDnsServers { get; set; }
        public string Description { get; set; }
        public object IpAddresses { get; set; }
    }
}
