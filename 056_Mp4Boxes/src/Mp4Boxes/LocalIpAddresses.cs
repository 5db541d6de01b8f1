/*
 * Gives the machine's IPv4 broadcast, per-interface and unicast addresses, with loopback
 * interfaces left out. Each list is built by one shared enumeration routine the first time it is
 * requested. After that the same List instance is returned to every caller, so interfaces that
 * change later are not reflected, and a caller that changes the list affects every other caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using Basic.Network;

namespace Mp4Boxes
{
    public static class LocalIpAddresses
    {
        /// <summary>
        /// ExecutionAndPublication runs the factory once even under concurrent first calls. If the
        /// factory throws, the same exception is rethrown on every later access.
        /// </summary>
        private static readonly Lazy<List<IPAddress>> broadcastAddresses =
            new Lazy<List<IPAddress>>(CreateBroadcastAddresses, LazyThreadSafetyMode.ExecutionAndPublication);

        public static List<IPAddress> GetBroadcastAddresses()
        {
            return LocalIpAddresses.broadcastAddresses.Value;
        }

        private static readonly Lazy<List<IPAddress>> multicastAddresses =
            new Lazy<List<IPAddress>>(CreateMulticastAddresses, LazyThreadSafetyMode.ExecutionAndPublication);

        public static List<IPAddress> GetMulticastAddresses()
        {
            return LocalIpAddresses.multicastAddresses.Value;
        }

        private static readonly Lazy<List<IPAddress>> unicastAddresses =
            new Lazy<List<IPAddress>>(CreateUnicastAddresses, LazyThreadSafetyMode.ExecutionAndPublication);

        public static List<IPAddress> GetUnicastAddresses()
        {
            return LocalIpAddresses.unicastAddresses.Value;
        }

        private static List<IPAddress> CreateMulticastAddresses()
        {
            return GetLocalInterfaceAddresses(LocalInterfaceAddressType.Multicast);
        }

        private static List<IPAddress> CreateBroadcastAddresses()
        {
            return GetLocalInterfaceAddresses(LocalInterfaceAddressType.Broadcast);
        }

        private static List<IPAddress> CreateUnicastAddresses()
        {
            return GetLocalInterfaceAddresses(LocalInterfaceAddressType.Unicast);
        }

        /// <summary>
        /// Only IPv4 unicast entries of non-loopback interfaces are considered. An interface with
        /// no IPv4 address contributes nothing.
        /// </summary>
        private static List<IPAddress> GetLocalInterfaceAddresses(LocalInterfaceAddressType addressType)
        {
            List<IPAddress> list = new List<IPAddress>();

            foreach (NetworkInterface ifce in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (ifce.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                {
                    foreach (UnicastIPAddressInformation ip in ifce.GetIPProperties()
                        .UnicastAddresses.Where(_ =>
                            _.Address.AddressFamily == AddressFamily.InterNetwork))
                    {
                        if (addressType == LocalInterfaceAddressType.Broadcast)
                        {
                            // Adds one broadcast address for each IPv4 address, so an interface
                            // with two addresses contributes two entries.
                            IPAddress ipAddress = CalculateBroadcastAddress(ip.Address, ip.IPv4Mask);
                            list.Add(ipAddress);
                        }
                        else if (addressType == LocalInterfaceAddressType.Multicast)
                        {
                            // The break keeps only the first IPv4 address of each interface.
                            list.Add(ip.Address);
                            break;
                        }
                        else if (addressType == LocalInterfaceAddressType.Unicast)
                        {
                            // Every IPv4 address of every interface is kept.
                            list.Add(ip.Address);
                        }
                    }
                }
            }

            return list;
        }

        private static IPAddress CalculateBroadcastAddress(IPAddress ipAddress, IPAddress subnetMask)
        {
            byte[] ipAdressBytes = ipAddress.GetAddressBytes();
            byte[] subnetMaskBytes = subnetMask.GetAddressBytes();

            uint broadcastAddress = BitConverter.ToUInt32(ipAdressBytes, 0) |
                                    ~BitConverter.ToUInt32(subnetMaskBytes, 0);

            return new IPAddress(broadcastAddress);
        }
    }
}
