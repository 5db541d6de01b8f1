/*
 * Two request processors find the server's multicast server and subscribe or unsubscribe a client
 * to a flow keyed by channel and stream type. The broadcaster is a worker agent for one channel
 * stream: its constructor opens a UDP socket bound to a chosen outgoing interface, and Start
 * builds a frame provider for the channel before starting the base worker. Each SendFrames pass
 * serializes the available multiplexed frames, packetizes them and sends every packet as a
 * datagram to the multicast endpoint. Stop halts the worker and then closes the socket.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using Logging;
using ServerCore;
namespace RequestProcessors
{    [RequestProcessorRegInfoAttribute(NeedAuth = true, NeedConfig = true, NeedLicense = false, NeedSameVersion = false)]
    public class ExitMulticastRequestProcessor : RequestProcessor<ExitMulticastRequest>
    {
        #region Overrides of RequestProcessor

        public override string ToString()
        {
            return "ExitMulticastRequestProcessor";
        }

        protected override void ProcessRequestInternal(ExitMulticastRequest c)
        {
            // The first check returns quietly when there is no multicast server, and the cast
            // below also returns quietly when the server is another type, so the request has no
            // effect in either case.
            if (ServerCoreAccessor.GetMulticastServer() == null)
                return;

            var multicastServer = ServerCoreAccessor.GetMulticastServer() as MulticastServer;
            if (multicastServer == null)
                return;

            // The key combines channel and stream type, so only that one stream of the channel is
            // left for this client id.
            var multicastTranslation = new StreamKey(c.ChannelId, c.StreamType);
            multicastServer.UnsubscribeFromFlow(multicastTranslation, c.ClientId);
        }

        #endregion
    }

    [RequestProcessorRegInfoAttribute(NeedAuth = true, NeedConfig = true, NeedLicense = false, NeedSameVersion = false)]
    public class KeepAliveMulticastRequestProcessor : RequestProcessor<KeepAliveMulticastRequest>
    {
        #region Overrides of RequestProcessor

        public override string ToString()
        {
            return "KeepAliveMulticastRequestProcessor";
        }

        protected override void ProcessRequestInternal(KeepAliveMulticastRequest c)
        {
            if (ServerCoreAccessor.GetMulticastServer() == null)
                return;

            var multicastServer = ServerCoreAccessor.GetMulticastServer() as MulticastServer;
            if (multicastServer == null)
                return;

            var multicastTranslation = new StreamKey(c.ChannelId, c.StreamType);
            // A keep-alive subscribes with the same key an exit uses, so both requests must carry
            // matching ChannelId and StreamType to act on the same flow.
            multicastServer.SubscribeToFlow(multicastTranslation, c.ClientId);
        }

        #endregion
    }

    /// <summary>
    /// Multicast broadcast of a channel stream.
    /// </summary>
    public class MulticastBroadcaster : WorkerAgentBase
    {
        #region Fields
        /// <summary>
        /// This is built once in the constructor, where IPAddress.Parse throws on a malformed
        /// address and construction fails.
        /// </summary>
        private readonly IPEndPoint _multicastEndPoint;
        private readonly FramePacketizer _packetizer;
        private readonly MultiplexedFrameSerializer _frameSerializer;
        private readonly StreamTypes _streamType;
        private readonly Logger _logger;
        /// <summary>
        /// The constructor creates this socket through InitializeSocket and Stop closes it; Start
        /// never recreates it.
        /// </summary>
        private Socket _socket; 
        private FrameProvider _frameProvider;

        #endregion

        #region Propertyies

        public Guid ChannelId {get => _channelId; private set => _channelId = value;}
        public StreamTypes GetStreamType() { return _streamType; }

        private Guid _channelId;
        private readonly string _interfaceAddress;

        #endregion

        private readonly Random _random = new Random();

        /// <summary>
        /// Multicast broadcast of a channel stream.
        /// </summary>
        /// <param Name = "channelId"> Channel ID </param>
        /// <param Name = "name"> Session Name </param>
        /// <param Name = "multicastInterfaceaddress"> Address of the interface from which the multicast is sent</param>
        /// <param Name = "port"> Multicast port</param>
        /// <param Name = "multicastAddress"> Multicast address </param>
        /// <param Name = "streamType"> Stream type </param>
        public MulticastBroadcaster(Guid channelId, string name, string multicastAddress, int port, string multicastInterfaceaddress, StreamTypes streamType)
            : base(name, ThreadUtils.ThreadMaxStackSize, true)
        {
            _logger = LoggerFactory.GetLogger("MulticastServer");
            _streamType = streamType;
            ChannelId = channelId;
            _interfaceAddress = multicastInterfaceaddress;
            var adress = IPAddress.Parse(multicastAddress);
            _multicastEndPoint = new IPEndPoint(adress, port);
            // The buffer pool returned here is used only by the packetizer, and its packets are
            // disposed after each send.
            var queue = BufferPool.CreateAllocator(16777216, 524288);
            _packetizer = new FramePacketizer(queue, 1400);
            _frameSerializer = new MultiplexedFrameSerializer();
            // The socket is opened in the constructor, so a bad interface address throws here
            // rather than in Start.
            InitializeSocket();
        }

        public void InitializeSocket()
        {
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

            var interfaceAddress = IPAddress.Parse(_interfaceAddress);
            // The option value is the interface's address bytes, which pick the outgoing
            // interface; a TTL of 10 lets datagrams cross up to 10 router hops.
            _socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastInterface, interfaceAddress.GetAddressBytes());
            _socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, 10);
        }        public override void Start()
        {
            try
            {
                // Any failure from here to the log line, except OutOfMemoryException, is rethrown
                // wrapped in GardalorException with the interface and channel id.
                var channelRuntime = ServerCoreAccessor.GetRealTimeCamera(ChannelId);
                _frameProvider = new FrameProvider();
                var vsType = _streamType.ToVideoChannelStreamType();

                var ssType = _streamType.ToSoundChannelStreamType();

                _frameProvider.AddStream(channelRuntime, vsType);

                // The video stream is always added, but the sound stream is added only when the
                // channel has sound on.
                if (channelRuntime.ChDef.IsSoundOn)
                    _frameProvider.AddStream(channelRuntime, ssType);

                // The base worker starts only after the frame provider is set, so SendFrames finds
                // _frameProvider assigned.
                base.Start();
                _logger.LogInfo(string.Format("Multicast transnation of {0}:{1} Launched.Channel ID {2}", _multicastEndPoint.Address, _multicastEndPoint.Port, ChannelId));
            }
            catch (OutOfMemoryException)
            {
                throw;
            }
            catch (Exception exc)
            {
                throw new GardalorException(String.Format("Failed to run Multicast broadcast on the interface {0}.ID channel: {1}", _interfaceAddress, ChannelId), exc);
            }
        }        public override void Stop()
        {
            // The base worker is stopped before the socket is closed, and a failure to close is
            // logged rather than thrown.
            base.Stop();
            try
            {
                _socket.Close();
            }
            catch (Exception err)
            {
                ActionLog.LogError(this, err, "Could not close the connection with the group " + _multicastEndPoint?.ToString());
            }
        }

        protected override void SendFrames()
        {
            // Each multiplexed frame is serialized and split into packets, and each packet goes
            // out as its own datagram.
            var frames1 = _frameProvider.GetFrames();            foreach (var multiplexedFrame in frames1)
            {
                var frames2 = _frameSerializer.Serialize(multiplexedFrame);
                var patems = _packetizer.Packetize(frames2);
                try
                {
                    for (int i = 0; i < patems.Count; i++)
                        _socket.SendTo(patems[i].GetBuffer(), patems[i].GetOffset(), patems[i].GetCount(), SocketFlags.None, _multicastEndPoint);                }
                finally
                {
                    // This runs even when SendTo throws, so every packet of the frame is disposed
                    // before the exception leaves the method.
                    for (int i = 0; i < patems.Count; i++)
                        patems[i].Dispose();
                }            }

            // When no frames were available, the method sleeps 0 to 9 ms, since Random.Next(10)
            // returns 0 through 9, so the next pass does not spin.
            if (frames1.Count == 0)
            {
                Thread.Sleep(_random.Next(10));
            }
        }
    }
}
