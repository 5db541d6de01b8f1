using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace Gardalor.Upnp.Interfaces
{
    /// <summary>The local unicast addresses a device can be published on.</summary>
    public interface IMulticastNetworkInterfacesProvider
    {
        IEnumerable<IPAddress> GetAvailableUnicastAddresses();
    }
}

namespace Gardalor.Util
{
    using Gardalor.Upnp.Interfaces;

    /// <summary>
    /// The IPv4 unicast addresses of the interfaces that are up and support multicast (SSDP is
    /// multicast); loopback counts, so a machine with no network still publishes on 127.0.0.1.
    /// </summary>
    public class MulticastNetworkInterfacesProvider : IMulticastNetworkInterfacesProvider
    {
        public IEnumerable<IPAddress> GetAvailableUnicastAddresses()
        {
            return NetworkInterface.GetAllNetworkInterfaces()
                .Where(x => x.OperationalStatus == OperationalStatus.Up
                            && (x.SupportsMulticast || x.NetworkInterfaceType == NetworkInterfaceType.Loopback))
                .SelectMany(x => x.GetIPProperties().UnicastAddresses)
                .Select(x => x.Address)
                .Where(x => x.AddressFamily == AddressFamily.InterNetwork)
                .Distinct()
                .ToList();
        }
    }
}
