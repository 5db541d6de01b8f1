/*
 * Runs RTSP over UDP: control traffic stays on the TcpTransport base, while each SETUP for video,
 * audio and metadata first binds a pair of UDP sockets on consecutive local ports for RTP and
 * RTCP. The ports go into the SETUP request's Transport header. When the base accepts the
 * response, the server ports are parsed and each socket of the pair sends a short payload toward
 * its server port. The stream getters wrap these sockets, so they are only useful after the
 * matching SETUP, and Teardown closes all six.
 */
namespace Mp4Boxes
{
    using System.IO;
    using System.Net;
    using System.Net.Sockets;

    public class UdpTransport : TcpTransport
    {
        /// <summary>
        /// Video RTP/RTCP pair: RTP on the allocator's port, RTCP on the next port.
        /// </summary>
        private UdpClient client0CL;
        private UdpClient client1CL;
        /// <summary>
        /// Audio RTP/RTCP pair.
        /// </summary>
        private UdpClient client2CL;

        private UdpClient client3CL;

        /// <summary>
        /// Metadata RTP/RTCP pair, created without send or receive timeouts.
        /// </summary>
        private UdpClient keepAliveClient1CL;
        private UdpClient keepAliveClient2CL;

        public UdpTransport(RtspConnectionSettings a, RtspTcpClientFactory b)
            : base(a, b)
        {
        }

        public override Stream GetVideoStream() =>
            new UdpClientStream(client0CL);

        public override Stream GetAudioStream() =>
            new UdpClientStream(client1CL);

        /// <summary>
        /// The metadata sockets are exposed only through GetMetadataRtpStream and
        /// GetMetadataRtcpStream; this base getter returns a null stream.
        /// </summary>
        public override Stream GetMetadataStream() =>
            NullStreams.Create();

        public Stream GetAudioRtpStream() =>
            new UdpClientStream(client2CL);

        public Stream GetAudioRtcpStream() =>
            new UdpClientStream(client3CL);

        public Stream GetMetadataRtpStream() =>
            new UdpClientStream(keepAliveClient1CL);

        public Stream GetMetadataRtcpStream() =>
            new UdpClientStream(keepAliveClient2CL);

        protected override string GetProtocolName() => "UDP";

        /// <summary>
        /// IsSessionTimeoutEnabled selects an IPv6 socket bound to IPv6Any, otherwise IPv4 on Any.
        /// Timeouts are 15000 ms, or 45000 ms for narrow streams, and are set only when b is true;
        /// without them blocking calls wait indefinitely. Buffers are raised to at least 65536
        /// bytes but never lowered. Port 0 lets the OS pick, and a port already in use makes Bind
        /// throw SocketException.
        /// </summary>
        private UdpClient CreateUdpClient(int a, bool b = true)
        {
            var client = new UdpClient(IsSessionTimeoutEnabled ? AddressFamily.InterNetworkV6 : AddressFamily.InterNetwork);
            var sendReceiveTimeout = 15000;
            if (settings.IsNarrowStream)
            {
                sendReceiveTimeout *= 3;
            }

            if (b)
            {
                client.Client.SendTimeout = sendReceiveTimeout;
                client.Client.ReceiveTimeout = sendReceiveTimeout;
            }

            if (client.Client.ReceiveBufferSize < 65536)
                client.Client.ReceiveBufferSize = 65536;
            if (client.Client.SendBufferSize < 65536)
                client.Client.SendBufferSize = 65536;

            var ep = new IPEndPoint(IsSessionTimeoutEnabled ? IPAddress.IPv6Any : IPAddress.Any, a);
            client.Client.Bind(ep);
            return client;
        }

        private void CreateVideoClients()
        {
            // RTP takes an even port from the shared allocator, and RTCP binds the port right
            // after it.
            var port = RtpPortAllocator.NextPort();
            client0CL = CreateUdpClient(port);

            port = ((IPEndPoint) client0CL.Client.LocalEndPoint).Port +
                   1; // we hope/assume that this will be free...
            client1CL = CreateUdpClient(port);
        }

        /// <summary>
        /// The sockets are created before the request text because their ports go into the
        /// Transport header.
        /// </summary>
        protected override string BuildSetupVideoRequest()
        {
            CreateVideoClients();

            var setupRequest = RtspConnectionBase.ResolveControlUrl(CurrentSession.VideoControl,
                CurrentSession.ContentBase,
                CurrentSession.VideoTrack);
            var transport = BuildTransportHeader(client0CL, client1CL);

            return BuildSetupRequest(setupRequest, transport);
        }

        /// <summary>
        /// Hole punching runs only after the base accepts the SETUP response, and it uses that
        /// response to find the server ports.
        /// </summary>
        protected override bool IsVideoSetupSuccessful(string a)
        {
            if (!base.IsVideoSetupSuccessful(a))
            {
                return false;
            }

            OpenServerChannels(a, Host, client0CL, client1CL);
            return true;
        }

        /// <summary>
        /// Audio lets the OS choose the RTP port and binds RTCP to the next one.
        /// </summary>
        private void CreateAudioClients()
        {
            client2CL = CreateUdpClient(0);
            var port = ((IPEndPoint) client2CL.Client.LocalEndPoint).Port + 1;
            client3CL = CreateUdpClient(port);
        }

        protected override string BuildSetupAudioRequest()
        {
            CreateAudioClients();

            var setupRequest = RtspConnectionBase.ResolveControlUrl(CurrentSession.AudioControl,
                CurrentSession.ContentBase,
                CurrentSession.AudioTrack);
            var transport = BuildTransportHeader(client2CL, client3CL);

            return BuildSetupRequest(setupRequest, transport);
        }

        protected override bool ValidateAudioSetupResponse(string a)
        {
            if (!base.ValidateAudioSetupResponse(a))
            {
                return false;
            }

            OpenServerChannels(a, Host, client2CL, client3CL);
            return true;
        }

        private void CreateMetadataClients()
        {
            keepAliveClient1CL = CreateUdpClient(0, false);
            var port = ((IPEndPoint) keepAliveClient1CL.Client.LocalEndPoint).Port + 1;
            keepAliveClient2CL = CreateUdpClient(port, false);
        }

        protected override string BuildSetupMetadataRequest()
        {
            CreateMetadataClients();

            var setupRequest = RtspConnectionBase.ResolveControlUrl(CurrentSession.MetadataControl,
                CurrentSession.ContentBase,
                CurrentSession.MetadataTrack);
            var transport = BuildTransportHeader(keepAliveClient1CL, keepAliveClient2CL);

            return BuildSetupRequest(setupRequest, transport);
        }

        protected override bool IsMetadataSetupSuccessful(string a)
        {
            if (!base.IsMetadataSetupSuccessful(a))
            {
                return false;
            }

            OpenServerChannels(a, Host, keepAliveClient1CL, keepAliveClient2CL);
            return true;
        }

        /// <summary>
        /// Example: sockets on 16386 and 16387 give Transport:
        /// RTP/AVP;unicast;client_port=16386-16387 followed by CRLF.
        /// </summary>
        private static string BuildTransportHeader(UdpClient a, UdpClient b) => 
            $"Transport: RTP/AVP;unicast;client_port={((IPEndPoint) a.Client.LocalEndPoint).Port}-{((IPEndPoint) b.Client.LocalEndPoint).Port}\r\n";

        /// <summary>
        /// Without server_port in the response, the local ports are used as the server ports and a
        /// warning is logged. b must be an IP literal, since IPAddress.Parse throws FormatException
        /// on a host name. The RTP socket sends to an explicit endpoint; the RTCP socket is
        /// connected first, which fixes its remote end and makes it drop datagrams from other
        /// sources.
        /// </summary>
        private static void OpenServerChannels(string a, string b, UdpClient d, UdpClient f)
        {
            if (!TryParseServerPorts(a, out var rtpRemotePort, out var rtcpRemotePort))
            {
                rtpRemotePort = ((IPEndPoint) d.Client.LocalEndPoint).Port;
                rtcpRemotePort = ((IPEndPoint) f.Client.LocalEndPoint).Port;

                LogHelper.LogWarning("Could not parse RTP/RTCP ports from SETUP response. Will use client ports instead.");
            }

            var rtpRemoteEndpoint = new IPEndPoint(IPAddress.Parse(b), rtpRemotePort);
            UdpClientExtensions2.SendToEndPoint(d, HolePunchPayload, HolePunchPayload.Length, rtpRemoteEndpoint);
            UdpClientExtensions2.SendToEndPoint(d, HolePunchPayload, HolePunchPayload.Length, rtpRemoteEndpoint);

            var rtcpRemoteEndPoint = new IPEndPoint(IPAddress.Parse(b), rtcpRemotePort);
            f.Connect(rtcpRemoteEndPoint);
            UdpClientExtensions2.SendToRemote(f, HolePunchPayload, HolePunchPayload.Length);
            UdpClientExtensions2.SendToRemote(f, HolePunchPayload, HolePunchPayload.Length);
        }
        
        /// <summary>
        /// Example: server_port=6970-6971 gives 6970 and 6971; server_port=6970 alone gives 6970
        /// and 6971 as rtp+1; no match returns false with both set to 0. A number beyond int range
        /// makes int.Parse throw OverflowException.
        /// </summary>
        internal static bool TryParseServerPorts(string a, out int b, out int d)
        {
            var ma = System.Text.RegularExpressions.Regex.Match(a, @"server_port=(?<rtpPort>\d+)(-(?<rtcpPort>\d+))?");
            if (ma.Success)
            {
                b = int.Parse(ma.Groups["rtpPort"].Value);
                d = ma.Groups["rtcpPort"].Success ? int.Parse(ma.Groups["rtcpPort"].Value) : b + 1;
                return true;
            }

            b = d = 0;
            return false;
        }

        /// <summary>
        /// Each socket is closed and set to null, so a second Teardown skips them, and then the
        /// base Teardown result is returned.
        /// </summary>
        public override bool Teardown()
        {
            client0CL?.Close();
            client0CL = null;
            client1CL?.Close();
            client1CL = null;
            client2CL?.Close();
            client2CL = null;
            client3CL?.Close();
            client3CL = null;
            keepAliveClient1CL?.Close();
            keepAliveClient1CL = null;
            keepAliveClient2CL?.Close();
            keepAliveClient2CL = null;

            return base.Teardown();
        }

        /// <summary>
        /// Fixed bytes that OpenServerChannels sends twice from each socket of the pair it is
        /// given.
        /// </summary>
        private static readonly byte[] HolePunchPayload = {0xCE, 0xFA, 0xED, 0xFE};
    }
}
