/*
 * Creates an unconnected TcpClient with Nagle disabled, send and receive buffers raised to at
 * least 65536 bytes, and both timeouts set to 15000 ms, or 45000 ms when longTimeouts is set.
 */
using System.Net.Sockets;

namespace Mp4Boxes
{
    public static class TcpClientFactory
    {
        public static TcpClient Create(bool longTimeouts = false, bool useIPv6 = false)
        {
            var client = new TcpClient(useIPv6 ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork) { NoDelay = true };

            if (client.ReceiveBufferSize < 65536)
            {
                client.ReceiveBufferSize = 65536;
            }

            if (client.SendBufferSize < 65536)
            {
                client.SendBufferSize = 65536;
            }

            int timeout = 15000;
            if (longTimeouts)
            {
                timeout *= 3;
            }

            client.ReceiveTimeout = timeout;
            client.SendTimeout = timeout;
            return client;
        }
    }
}
