/*
 * Creates a bound UdpClient with 15000 ms timeouts (45000 ms with longTimeouts) and send and
 * receive buffers of at least 65536 bytes. ReceiveInto reads one datagram straight into the
 * caller's buffer and returns its byte count.
 */
using System.Net;
using System.Net.Sockets;

namespace Mp4Boxes
{
    public static class UdpClientFactory
    {
        public static UdpClient Create(string localAddress = null, int? localPort = default, bool longTimeouts = false, bool reserved = true, bool useIPv6 = false, bool reuseAddress = false)
        {
            AddressFamily family = useIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork;
            IPAddress anyAddress = useIPv6 ? IPAddress.IPv6Any : IPAddress.Any;
            var client = new UdpClient(family);

            int timeout = 15000;
            if (longTimeouts)
            {
                timeout *= 3;
            }

            client.Client.SendTimeout = timeout;
            client.Client.ReceiveTimeout = timeout;

            if (client.Client.ReceiveBufferSize < 65536)
            {
                client.Client.ReceiveBufferSize = 65536;
            }

            if (client.Client.SendBufferSize < 65536)
            {
                client.Client.SendBufferSize = 65536;
            }

            // The address is parsed even when no port is given, so an invalid address throws
            // either way. Without a port it is ignored, and the socket binds to any address on a
            // port the OS chooses.
            IPAddress bindAddress = string.IsNullOrEmpty(localAddress) ? anyAddress : IPAddress.Parse(localAddress);

            // Address reuse has to be set before Bind to take effect.
            if (reuseAddress)
            {
                client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                client.ExclusiveAddressUse = false;
            }

            if (localPort.HasValue)
            {
                client.Client.Bind(new IPEndPoint(bindAddress, localPort.Value));
            }
            else
            {
                client.Client.Bind(new IPEndPoint(anyAddress, 0));
            }

            return client;
        }
    }

    public static class UdpClientExtensions
    {
        public static int ReceiveInto(this UdpClient client, byte[] buffer)
        {
            return client.Client.Receive(buffer);
        }
    }
}
