using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Mp4Boxes
{
    /// <summary>
    /// Base class for device search on multicast UDP protocol (joins the multicast group on every local interface on the first send)
    /// </summary>
    public abstract class MulticastGroupSender : UdpFinderBase
    {
        /// <summary>
        /// List of accessible network interfaces
        /// </summary>
        private readonly IEnumerable<IPAddress> networkAddresses;

        /// <summary>
        /// The flag of the first broadcast (in broadcast, adding multicast interfaces for receiving is carried out)
        /// </summary>
        private bool firstCycle;

        protected abstract int GetMulticastPort();

        protected abstract string GetMulticastAddress();

        protected MulticastGroupSender()
        {
            networkAddresses = LocalIpAddresses.GetMulticastAddresses();
        }

        // Broadcast handler
        protected sealed override void SendRequest(byte[] data)
        {
            var multicastAddress = IPAddress.Parse(GetMulticastAddress());
            // Loopback is off, so this host's own requests are not received as replies.
            udpClient.MulticastLoopback = false;

            // Sending to the multicast address from all network interfaces in a given order
            foreach (IPAddress networkAddress in networkAddresses)
            {
                // AddMembership runs only on the first send. Joining the same group twice on an
                // interface throws a socket error.
                if (!firstCycle)
                {
                    // Binding multicast address (multicast address only) to network interface
                    var ip = new MulticastOption(multicastAddress, networkAddress);
                    udpClient.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, ip);
                }
                // The send goes out through the interface given by networkAddress.
                udpClient.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, networkAddress.GetAddressBytes());
                var endpoint = new IPEndPoint(multicastAddress, GetMulticastPort());

                udpClient.Send(data, data.Length, endpoint);
            }
            // Set after the loop. If a join throws part-way, the next round retries every join,
            // including those that already succeeded.
            firstCycle = true;
        }
    }
}
