/*
 * Presents one bound UDP socket as a forward-only Stream so parsers can read and write datagrams
 * through it; seeking, length and position throw NotSupportedException.
 */
namespace Mp4Boxes
{
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;

    public class UdpClientStream : Stream
    {
        private readonly UdpClient udpClient;
        private readonly int localPort;

        public UdpClientStream(UdpClient pClient)
        {
            udpClient = pClient;
            // The local port is captured once here and is 0 for a null client.
            localPort = ((IPEndPoint) udpClient?.Client.LocalEndPoint)?.Port ?? 0;
        }

        public int GetLocalPort() =>
            localPort;

        public bool HasDataAvailable() =>
            udpClient?.Available > 0;

        public override void Flush()

        {
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Each Read returns bytes from one received datagram and blocks until data arrives or the
        /// socket's receive timeout expires; a null client reads as 0 bytes.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count) =>
            udpClient?.Client.Receive(buffer, offset, count, SocketFlags.None) ?? 0;

        /// <summary>
        /// Sends until all count bytes are out; a send of zero bytes raises EndOfStreamException,
        /// and a null client makes the call do nothing.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            while (count > 0 && udpClient != null)
            {
                var rc = udpClient.Client.Send(buffer, offset, count, SocketFlags.None);
                if (rc == 0)
                {
                    throw new EndOfStreamException();
                }

                count -= rc;
                offset += rc;
            }
        }


        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();


        public override long Position

        {
            get => throw new NotSupportedException();
            set => throw new NotSupportedException();
        }
    }
}
