/*
 * Sends one buffer over a fresh TCP connection from TcpClientFactory; a connect or write failure
 * propagates after the using blocks have disposed the stream and the client.
 */
using System.Net.Sockets;

namespace Mp4Boxes
{
    public class TcpMessageSender
    {
        public static void Send(ArchiveReadContext.ByteBuffer buffer, string host, int port, bool longTimeouts, bool useIPv6)
        {
            using (TcpClient client = TcpClientFactory.Create(longTimeouts, useIPv6))
            {
                client.Connect(host, port);
                using (NetworkStream stream = client.GetStream())
                {
                    StreamExtensions.WriteSegment(stream, buffer);
                }
            }
        }
    }
}
