/*
 * Reports the machine's network interfaces through System.Net.NetworkInformation in two shapes.
 * One is a plain list of name, type and rate; the other is a fuller adapter list with IPv4
 * addresses, masks, DNS servers, MAC and status. Both enumerate every interface on each call. Any
 * exception is handed to AppLog.ExmRWlpQOA, and whatever was gathered before the failure is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using m7PtxAxH3O98Jrwsbct;
using Gardalor;

namespace ActiveDirectoryAuth
{
    internal class NetworkAdapterProvider: INetworkAdapterProvider
    {
        /// <summary>
        /// Reads afresh on every call; nothing is cached.
        /// </summary>
        public List<NetworkAdapterInfo> GetNetworkAdapters() => ReadNetworkAdapters();

        public IEnumerable<NetworkInterfaceInfo> GetNetworkInterfaces()
        {
            IList<NetworkInterfaceInfo> result = new List<NetworkInterfaceInfo>();

            try
            {
                foreach (var network in NetworkInterface.GetAllNetworkInterfaces())
                {
                    var name = network.Description;
                    var type = network.NetworkInterfaceType.ToString();
                    var rate = 0;
                    var info = new NetworkInterfaceInfo(name, type, rate);
                    result.Add(info);
                }
            }
            catch (Exception ex)
            {
                // An error here returns the interfaces already added.
                AppLog.ExmRWlpQOA(ex, "Error while getting network interfaces");
            }

            return result;
        }

        public void ConfigureAdapter(
            string adapterName,
            string description,
            bool useDhcp,
            string[] ipAddresses,
            string[] subnetMasks,
            string[] gateways,
            string[] dnsServers)
        {
        }

        private static List<NetworkAdapterInfo> ReadNetworkAdapters()
        {
            var result = new List<NetworkAdapterInfo>();

            try
            {
                foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
                {
                    // Loopback interfaces are dropped. Other interfaces are kept whatever their
                    // state, with IsDisabled true for any status other than Up, such as Down or
                    // Dormant.
                    if (networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    {
                        var adapter = new NetworkAdapterInfo
                                      {
                                          Description = networkInterface.Description,
                                          ServiceName = networkInterface.Name,
                                          IsDisabled =
                                              networkInterface.OperationalStatus !=
                                              OperationalStatus.Up,
                                          MacAddress = networkInterface.GetPhysicalAddress().ToString()
                                      };

                        var ipProperties = networkInterface.GetIPProperties();

                        var ipAddresses = new List<string>();
                        foreach (var unicastAddress in ipProperties.UnicastAddresses)
                        {
                            if (unicastAddress.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(unicastAddress.Address))
                            {
                                ipAddresses.Add(unicastAddress.Address.ToString());
                            }
                        }

                        adapter.IpAddresses = ipAddresses.ToArray();
                        // Built from the same non-loopback IPv4 addresses, so the masks
                        // line up one-to-one with IpAddresses.
                        adapter.IpSubnets = ipProperties.UnicastAddresses.Where(unicastAddress => unicastAddress.Address.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(unicastAddress.Address)).Select(unicastAddress => unicastAddress.IPv4Mask.ToString()).ToArray();

                        var dnsServers = ipProperties.DnsAddresses;
                        // With no DNS servers, DnsServers is left unassigned rather than set to an
                        // empty array.
                        if (dnsServers.Count > 0)
                        {
                            adapter.DnsServers = dnsServers.Select(dns => dns.ToString()).ToArray();
                        }

                        result.Add(adapter);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the whole enumeration, so adapters after the failing one are
                // missing from the result.
                AppLog.ExmRWlpQOA(ex, "An error occurred when a network adapter configuration is received");
            }

            return result;
        }
    }
}
