/*
 * Collects the unicast IP addresses of network interfaces that are up, support multicast and are
 * Ethernet or Wi-Fi. An exception during enumeration is logged, and the addresses gathered up to
 * that point are returned. Callers can therefore get a partial or empty list instead of an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace Mp4Boxes
{
    public class NetworkAdapterHelper
    {
        public static IEnumerable<IPAddress> GetLocalUnicastAddresses()
        {
            var addresses = new List<IPAddress>();

            try
            {
                NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();

                foreach (NetworkInterface ni in interfaces)
                {
                    if (ni.OperationalStatus == OperationalStatus.Up && ni.SupportsMulticast)
                    {
                        // All other adapter types, such as loopback or tunnel, are skipped. No
                        // address-family filter is applied, so both IPv4 and IPv6 addresses of
                        // matching adapters are included.
                        if (ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                            ni.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                        {
                            IPInterfaceProperties properties = ni.GetIPProperties();

                            addresses.AddRange(properties.UnicastAddresses.Select(unicast => unicast.Address));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogError(ex, "Error when receiving adapters");
            }

            return addresses;
        }
    }
}
