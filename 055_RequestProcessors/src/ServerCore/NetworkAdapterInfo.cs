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
        public List<string> ConfIpAddresses { get; set; } = new List<string>();
        public List<string> ConfIpSubnets { get; set; } = new List<string>();
        public List<string> ConfDefaultIpGateways { get; set; } = new List<string>();
        public List<string> ConfDnsServers { get; set; } = new List<string>();
        public string Description { get; set; }
        public List<string> IpAddresses { get; set; } = new List<string>();
    }
}
