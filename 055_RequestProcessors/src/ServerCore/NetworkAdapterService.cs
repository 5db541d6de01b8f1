using System;
using System.Collections.Generic;

namespace ServerCore
{
    /// <summary>
    /// Configures the machine's network adapters. Only the appliance edition may (its processor checks it first);
    /// this platform has no adapter configuration, so it refuses.
    /// </summary>
    public class NetworkAdapterService
    {
        public void ConfigureAdapter(string serviceName, string macAddress, bool useDhcp, List<string> ipAddresses, List<string> subnetMasks,
            List<string> gateways, List<string> dnsServers)
        {
            throw new NotSupportedException("Configuring network adapter " + serviceName + " is not supported on this platform.");
        }
    }
}
