/*
 * Receives a channel's stream from a UDP multicast group and hands it out one deserialized frame
 * at a time. ApplyConfiguration has to run before connecting, since it sets the group and local
 * endpoints and the config used to find the channel's server. IsRecording opens a fresh socket,
 * sends a forced keep-alive request to that server, joins the group and probes for one datagram.
 * GetCurrentFrame then gathers datagrams into a complete packet group and deserializes it, sending
 * periodic keep-alives. Reset closes the socket and sends an exit request; _isMulticastAvailable
 * records whether the last attempt got data.
 */
namespace App.Archiving
{
    using Gardalor;
    using Gardalor.Config;
    using Gardalor.Config.CameraStreams;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.ClientServer;
    using AppServices;
    using DeviceTypes;
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using System.Linq;

    public class MulticastStrategy : IFrameSource
    {
        /// <summary>
        /// Generated once per instance and sent with every keep-alive and exit request for this
        /// channel and stream type.
        /// </summary>
        private readonly Guid _connectionId;
        private readonly Guid _channelId;
        private readonly StreamTypes _streamType;
        private readonly PacketHeaderParser _packetParser;
        private readonly Logger _logger;
        private readonly MulticastPacketAnalytics _frameBuilder;
        private readonly MemoryBufferPool _bufferPool;
        private readonly IntervalTimer _keepAliveCounter;
        private readonly IntervalTimer _reCheckMulticastCounter;
        private readonly ConnectionParameters _connectionParams;
        private readonly SubStreamParameters _subStreamParams;
        private readonly int _multicastReceiveBufferSizeInBytesOverride;
        /// <summary>
        /// Socket для работы с мультикастом.
        /// </summary>
        private Socket _multicastClient;
        /// <summary>
        /// Локальный EndPoint для получения мультикаст-пакетов.
        /// </summary>
        private EndPoint _multicastEndpoint;
        /// <summary>
        /// EndPoint мультикаст-группы.
        /// </summary>
        private EndPoint _mcClientEndpoint;
        private IMultiServerConfigReader _config;
        /// <summary>
        /// Наличие мультикаст-трансляции.
        /// </summary>
        private volatile bool _isMulticastAvailable;
        private readonly FrameDeserializer _frameDeserializer = new FrameDeserializer();
        /// <summary>
        /// Receive buffer for a single datagram, shared by the probe in IsRecording and by every
        /// read in GetCurrentFrame.
        /// </summary>
        private readonly byte[] _epmsBuffer = new byte[65000];

        /// <summary>
        /// Создает подключение по MULTICAST.
        /// </summary>
        /// <param name="connectionParameters">Параметры подключения.</param>
        /// <param name="subStreamParameters">Параметры Видеопотока.</param>
        public MulticastStrategy(ConnectionParameters connectionParameters, SubStreamParameters subStreamParameters)
        {
            _connectionParams = connectionParameters;
            _subStreamParams = subStreamParameters;
            _connectionId = Guid.NewGuid();
            _logger = ErrorLogger.GetInstance("MulticastAnalytics");
            _channelId = connectionParameters.Id;
            _streamType = subStreamParameters.StreamType;
            // Fails fast when multicast is off or no group address is set, because
            // ApplyConfiguration parses that address and there is nothing to join without it.
            if (!connectionParameters.IsMulticast || string.IsNullOrEmpty(connectionParameters.MulticastGroup))
            {
                throw new GardalorException("It is impossible to install a multicone connection as a multicast transmission is turned off or the group address is not specified.");
            }

            _bufferPool = BufferFactory.Create(16L * 1024 * 1024, 1024 * 512);
            _packetParser = new PacketHeaderParser(_bufferPool, 1400);
            _frameBuilder = new MulticastPacketAnalytics(25);
            _keepAliveCounter = new IntervalTimer(9000);
            _reCheckMulticastCounter = new IntervalTimer(2000);
            // A nonzero debug setting overrides the socket receive buffer size; zero keeps the
            // default of 4194304 bytes (4 MiB).
            _multicastReceiveBufferSizeInBytesOverride = DebugParams.Instance.DebugVisualizationParams.MulticastReceiveBufferSizeInBytes != 0
                ? DebugParams.Instance.DebugVisualizationParams.MulticastReceiveBufferSizeInBytes
                : 4194304;
        }

        /// <inheritdoc/>
        public bool IsRecording()
        {
            // Marked unavailable first, so any failure below leaves IsReady false.
            _isMulticastAvailable = false;
            if (_multicastClient != null)
            {
                _multicastClient.Close();
            }

            // Forced past the keep-alive interval so the request goes out on every connect; the
            // timer is reset too, so GetCurrentFrame waits a full interval before sending the next
            // one.
            KeepAlivePacket(true);

            _multicastClient = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)
            {
                ReceiveTimeout = 2000,
                ReceiveBufferSize = _multicastReceiveBufferSizeInBytesOverride
            };
            // ReuseAddress allows binding the multicast port while other sockets also use it.
            _multicastClient.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _multicastClient.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, _multicastReceiveBufferSizeInBytesOverride);

            try
            {
                _multicastClient.Bind(_multicastEndpoint);
                // Joins the group on the interface chosen by the system (IPAddress.Any). If
                // ApplyConfiguration has not run, the null endpoints make this block throw and the
                // method returns false.
                _multicastClient.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership, new MulticastOption(((IPEndPoint)_mcClientEndpoint).Address, IPAddress.Any));
            }
            catch (Exception ex)
            {
                _logger.Exception(ex, "Failed to connect to the MultiCast group.");
                return false;
            }
            Thread.Sleep(200);
            try
            {
                // One datagram is enough to count the group as live; with ReceiveTimeout at 2000
                // ms a silent group raises SocketException, which falls through to the warning and
                // false.
                var received = _multicastClient.Receive(_epmsBuffer);
                if (received > 0)
                {
                    _isMulticastAvailable = true;
                    return true;
                }
            }
            catch (SocketException)
            {
            }

            _logger.Warn("There is no data in the Multicast group.");
            return false;
        }

        /// <inheritdoc/>
        public void Reset()
        {
            // Closes the socket but keeps the endpoints, so IsRecording can reconnect later; the
            // exit request is skipped when no server is found for the channel.
            _isMulticastAvailable = false;
            if (_multicastClient != null)
            {
                _multicastClient.Close();
            }

            if (!EndpointUriRetriever(out var serverUrls))
            {
                return;
            }

            ArchiveConnection.ExecuteServerCommand(new ExitMulticastRequest(serverUrls, _channelId, AppSession.GetInstance().GetAuthInfo(), _streamType, _connectionId));
        }

        /// <inheritdoc/>
        public string GetName()
        {
            // Needs ApplyConfiguration first; returns the group address and port joined by a
            // colon.
            var endpoint = (IPEndPoint)_mcClientEndpoint;
            return $"{endpoint.Address}:{endpoint.Port}";
        }

        /// <inheritdoc/>
        public RawFrameWrapper GetCurrentFrame()
        {
            PacketGroup epms = null;
            try
            {
                // Sends a keep-alive only when its interval has elapsed since the last one.
                KeepAlivePacket();
                // Restarted on every call, so one call keeps reading for at most one re-check
                // interval, plus up to one 2000 ms ReceiveTimeout for a Receive already blocked.
                _reCheckMulticastCounter.ResetCounter();

                while (epms == null && _reCheckMulticastCounter.Check() == false)
                {
                    var receivedLength = _multicastClient.Receive(_epmsBuffer);
                    // Each datagram goes to the frame builder; TakeCompletePacketGroup gives null
                    // until a group is complete, which keeps the loop running.
                    _frameBuilder.AddPacket(_bufferPool.FromReservedBuffer(_epmsBuffer, 0, receivedLength));
                    epms = _frameBuilder.TakeCompletePacketGroup();
                }
            }
            catch (SocketException e)
            {
                // A receive timeout ends the attempt; epms stays null, so the method reports the
                // stream unavailable and returns null.
                _logger.Warn($"Not a single data packet was received during the timeout: {e.Message}");
            }

            // Availability follows the last read: no complete group within the interval makes
            // IsReady false, which lets SwitchingStrategy consider unicast.
            _isMulticastAvailable = epms != null;
            if (!_isMulticastAvailable)
            {
                return null;
            }

            // The packets are copied out so the group can be disposed at once; ToList builds the
            // whole buffer before the copies are disposed below.
            var packets = epms.CopyPackets();
            epms.Dispose();
            var serializedBuffer = _packetParser.ToDefaultBuffer(packets).ToList();
            foreach (var packet in packets)
            {
                packet.Dispose();
            }

            try
            {
                return _frameDeserializer.Deserialize(serializedBuffer).FrameWrapper;
            }
            catch (OutOfMemoryException)
            {
                // Out-of-memory is rethrown, while any other deserialization error drops only this
                // frame.
                throw;
            }
            catch (Exception e)
            {
                _logger.Exception(e, $"Failed to deserialize frame: {e.Message}");
                return null;
            }
        }

        /// <inheritdoc/>
        public bool IsReady()
        {
            return _isMulticastAvailable;
        }

        /// <inheritdoc/>
        public bool IsAlive()
        {
            // Lets a caller reading from another source ask whether multicast could be used: an
            // active stream counts at once, otherwise a full connect probe runs.
            if (IsReady())
            {
                return true;
            }

            if (!IsRecording())
            {
                return false;
            }

            // After a successful probe the socket is closed and IsReady reset, so the probe leaves
            // no open socket and the real connection is opened by a later IsRecording.
            _isMulticastAvailable = false;
            if (_multicastClient != null)
            {
                _multicastClient.Close();
            }

            return true;
        }

        internal void ApplyConfiguration(IMultiServerConfigReader config, ICameraStreamSettingsProvider settingsProvider)
        {
            // The port comes from the stream settings for this stream type; the local endpoint
            // listens on every interface at that port, and the group endpoint is the configured
            // address with the same port.
            var port = settingsProvider.GetMulticastPort(_subStreamParams.StreamType);

            var ip = IPAddress.Parse(_connectionParams.MulticastGroup);
            _multicastEndpoint = new IPEndPoint(IPAddress.Any, port);
            _mcClientEndpoint = new IPEndPoint(ip, port);
            _config = config;
        }

        private void KeepAlivePacket(bool forcedSend = false)
        {
            // Normal calls return until the interval elapses; a forced call always goes on to
            // send.
            if (!forcedSend && !_keepAliveCounter.Check())
            {
                return;
            }

            // Reset before the server lookup, so a failed lookup also waits a full interval before
            // the next try.
            _keepAliveCounter.ResetCounter();

            if (!EndpointUriRetriever(out ServerUrls urls))
            {
                return;
            }

            ArchiveConnection.ExecuteServerCommand(new KeepAliveMulticastRequest(urls, _channelId, AppSession.GetInstance().GetAuthInfo(), _streamType, _connectionId));
        }

        private bool EndpointUriRetriever(out ServerUrls urls)
        {
            // Returns false with null urls when no server owns the channel or the lookup throws,
            // including when ApplyConfiguration has not set the config; callers then skip their
            // request.
            urls = null;

            try
            {
                var server = _config.FindServerByChannel(_channelId);
                if (server == null)
                {
                    return false;
                }

                var networkProtocol = AppSession.GetNetworkProtocol();
                urls = server.GetServerUrls(networkProtocol);
                return true;
            }
            catch (Exception e)
            {
                _logger.Exception(e, $"Cannot find server for multicast request (channelId: {_channelId}");
                return false;
            }
        }
    }
}
