using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

namespace Mp4Boxes
{
    /// <summary>
    /// Base class for device search on UDP protocol (creates unbound UdpClient, sends to every local broadcast address)
    /// </summary>
    public abstract class MulticastSender : UdpFinderBase
    {
        /// <summary>
        /// List of broadcast addresses
        /// </summary>
        private readonly IEnumerable<IPAddress> networkAddresses;

        /// <summary>
        /// TTL passed to the socket for outgoing broadcast packets.
        /// </summary>
        protected abstract int GetTimeToLive();

        protected abstract int GetPort();

        /// <summary>
        /// Broadcast addresses are read once at construction. Interfaces that change later are not
        /// picked up.
        /// </summary>
        protected MulticastSender()
        {
            networkAddresses = LocalIpAddresses.GetBroadcastAddresses();
        }

        protected override void CreateSocket()
        {
            // The socket is unbound (null local endpoint). The flag meanings belong to
            // UdpClientFactory.
            udpClient = UdpClientFactory.Create(null, GetTimeToLive(), false, true, false, true);
        }

        // Send to each broadcast address in turn
        protected sealed override void SendRequest(byte[] data)
        {
            // One datagram is sent per broadcast address, and all use the same port.
            foreach (var networkAddress in networkAddresses)
            {
                var endpoint = new IPEndPoint(networkAddress, GetPort());

                udpClient.Send(data, data.Length, endpoint);
            }
        }
    }
}
