using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using ServerConnection;
using Imaging;

namespace Gardalor.Config
{
    /// <summary>
    /// The channels of the common config the gateway holds, with what the gateway needs to reach a
    /// channel through the server that has it.
    /// </summary>
    public class ChannelsConfigReader : CameraStreamsStatistics.GatewayChannelsConfigReader
    {
        private readonly ICommonConfigReader _configReader;

        public ChannelsConfigReader(ICommonConfigReader configReader) : base(configReader)
        {
            _configReader = configReader;
            ServerForChannelResolver = new ConfigServerForChannelResolver(configReader);
        }

        public IServerForChannelResolver ServerForChannelResolver { get; }

        /// <summary>
        /// Where the gateway takes the channel from: the server the channel is bound to; a channel bound to
        /// none is taken from the gateway's own server (its info channel on loopback); null without either.
        /// </summary>
        public CameraStreamsStatistics.ProxyConnectionParameters ExtractProxyConnectionParameters(Guid channelId)
        {
            var config = _configReader.GetCommonConfig();
            var server = config?.GetServerByChannel(channelId);
            if (server == null && ForLocalGatewayResolver.Host != null)
                return new CameraStreamsStatistics.ProxyConnectionParameters(channelId, Guid.Empty, ForLocalGatewayResolver.Host, ForLocalGatewayResolver.Port);
            return server == null ? null : new CameraStreamsStatistics.ProxyConnectionParameters(channelId, server.Id, server.Ip, server.Port);
        }
    }

    /// <summary>The servers of the common config the gateway holds.</summary>
    public class MultiServerConfigReader
    {
        private readonly ICommonConfigReader _configReader;

        public MultiServerConfigReader(ICommonConfigReader configReader)
        {
            _configReader = configReader;
        }

        public IEnumerable<SecServer> Servers => _configReader.GetCommonConfig()?.Servers ?? new List<SecServer>();
    }
}

namespace CameraStreamsStatistics
{
    /// <summary>The server a channel is taken from, and its address.</summary>
    public class ProxyConnectionParameters
    {
        public ProxyConnectionParameters(Guid channelId, Guid serverId, string host, int port)
        {
            ChannelId = channelId;
            ServerId = serverId;
            Host = host;
            Port = port;
        }

        public Guid ChannelId { get; }
        public Guid ServerId { get; }
        public string Host { get; }
        public int Port { get; }
    }

    /// <summary>
    /// A gateway channel's link to the camera on its server: the server, the sub-streams the camera
    /// has and the client's credentials. An open stream is a connection to the server's request port
    /// (ConnectionParameters) carrying the server's live proxy request (ProxyRequest) for the channel's
    /// stream with the client's credentials; each frame the server answers is handed on with the stream's type, and
    /// an error it answers (refusal, unknown request) ends the stream.
    /// </summary>
    public class CameraService : Gardalor.IpDevices.ICameraService
    {
        private readonly Dictionary<Gardalor.IpDevices.ChannelStreamTypes, System.Net.Sockets.TcpClient> _streams =
            new Dictionary<Gardalor.IpDevices.ChannelStreamTypes, System.Net.Sockets.TcpClient>();

        public event Action<Gardalor.IpDevices.ChannelStreamTypes, Gardalor.Frames.RawFrame> FrameReceived;

        /// <summary>This link's id on the server: its video and sound requests of a stream are paired by it.</summary>
        private readonly Guid _requesterId = Guid.NewGuid();

        /// <summary>The stream (main, alternative...) a video or sound stream type belongs to.</summary>
        private static Gardalor.StreamTypes StreamTypeOf(Gardalor.IpDevices.ChannelStreamTypes streamType) =>
            new[] { Gardalor.StreamTypes.Main, Gardalor.StreamTypes.Alternative, Gardalor.StreamTypes.SecondAlternative, Gardalor.StreamTypes.ThirdAlternative }
                .FirstOrDefault(t => ServerCore.StreamTypesExtensions.ToVideoChannelStreamType(t) == streamType || ServerCore.StreamTypesExtensions.ToSoundChannelStreamType(t) == streamType);

        /// <summary>The last error the server answered on a stream of this link, or null.</summary>
        public Exception LastError { get; private set; }

        public object CreatePTZController() => null;

        public object CreateAnalyticEventsService() => null;

        public void StartStream(Gardalor.IpDevices.ChannelStreamTypes streamType)
        {
            lock (_streams)
            {
                if (_streams.ContainsKey(streamType) || ConnectionParameters == null)
                    return;
                var client = new System.Net.Sockets.TcpClient();
                _streams[streamType] = client;
                new System.Threading.Thread(() => Receive(streamType, client)) { IsBackground = true, Name = "Server stream " + ConnectionParameters.ChannelId }.Start();
            }
        }

        public void StopStream(Gardalor.IpDevices.ChannelStreamTypes streamType)
        {
            System.Net.Sockets.TcpClient client;
            lock (_streams)
            {
                if (!_streams.TryGetValue(streamType, out client))
                    return;
                _streams.Remove(streamType);
            }
            client.Close();
        }

        public void Dispose()
        {
            List<Gardalor.IpDevices.ChannelStreamTypes> open;
            lock (_streams)
                open = _streams.Keys.ToList();
            foreach (var streamType in open)
                StopStream(streamType);
        }

        private void Receive(Gardalor.IpDevices.ChannelStreamTypes streamType, System.Net.Sockets.TcpClient client)
        {
            try
            {
                if (!client.ConnectAsync(ConnectionParameters.Host, ConnectionParameters.Port).Wait(5000))
                    throw new TimeoutException("Connecting to the server " + ConnectionParameters.Host + ":" + ConnectionParameters.Port + " timed out");
                var stream = client.GetStream();
                var isVideo = ServerCore.StreamTypesExtensions.ToSoundChannelStreamType(streamType) != streamType;
                Gardalor.Network.RequestFraming.WriteObject(stream, new ServerCore.ProxyRequest
                {
                    ChannelId = ConnectionParameters.ChannelId, AuthInfo = AuthInfo, IsVideo = isVideo, RequesterId = _requesterId,
                    StreamType = StreamTypeOf(streamType)
                });
                object answer;
                while (Gardalor.Network.RequestFraming.TryReadObject(stream, out answer))
                {
                    if (answer is Exception error)
                    {
                        LastError = error;
                        Log.Warning("Channel " + ConnectionParameters.ChannelId + ": the server refused its frames: " + error.Message);
                        break;
                    }
                    // Each frame is followed by its frames' picture bytes (not serialized with the frame).
                    if (answer is FrameRef frameRef && Gardalor.Network.RequestFraming.TryReadObject(stream, out var bytes) && bytes is byte[][] pictures)
                        for (var i = 0; i < pictures.Length && i < frameRef.FrameWithDepends.Length; i++)
                            if (pictures[i] != null && frameRef.FrameWithDepends[i]?.Frame != null)
                                frameRef.FrameWithDepends[i].Frame.UndecodedRefData = EventStreamChunkFactory.Create(pictures[i]);
                    var frame = (answer as FrameRef)?.FrameWrapper?.Frame;
                    if (frame != null)
                        FrameReceived?.Invoke(streamType, frame);
                }
            }
            catch (Exception e)
            {
                lock (_streams)
                    if (!_streams.ContainsValue(client))
                        return;
                LastError = e;
                Log.Warning("Channel " + ConnectionParameters.ChannelId + ": no frames from the server: " + e.Message);
            }
            finally
            {
                lock (_streams)
                    if (_streams.TryGetValue(streamType, out var current) && current == client)
                        _streams.Remove(streamType);
                client.Close();
            }
        }

        public CameraService(IServerForChannelResolver serverForChannelResolver, Gardalor.Config.MultiServerConfigReader serversReader,
            ProxyConnectionParameters connectionParameters, SubStreamParameters[] subStreams, AuthInfo authInfo)
        {
            ServerForChannelResolver = serverForChannelResolver;
            ServersReader = serversReader;
            ConnectionParameters = connectionParameters;
            SubStreams = subStreams;
            AuthInfo = authInfo;
        }

        public IServerForChannelResolver ServerForChannelResolver { get; }
        public Gardalor.Config.MultiServerConfigReader ServersReader { get; }
        public ProxyConnectionParameters ConnectionParameters { get; }
        public SubStreamParameters[] SubStreams { get; }
        public AuthInfo AuthInfo { get; }
    }

    /// <summary>
    /// The events of one gateway channel: which kinds it takes, and whether it runs. Started, it opens the
    /// gateway's info channel to the channel's server (InfoChannelRequest, signed in as the config's super user,
    /// as the gateway's own info channel), subscribes it to the channel's events of the kinds applied
    /// (SubscribeEventsRequest) and hands each event of the channel on (EventGenerated: the channel's event
    /// queues). A refused or lost stream is opened again after 3 s.
    /// </summary>
    public class ChannelEventReceiver : Gardalor.RealTimeFrameProviding.ServerEventReceiver
    {
        public ChannelEventReceiver(Guid channelId, bool active) : base(channelId)
        {
            if (active)
                Start();
        }

        public bool Active => IsStarted;
        public ChannelEventTypes EventTypes { get; private set; }

        public void ApplyChannelEventTypes(ChannelEventTypes eventTypes)
        {
            EventTypes = eventTypes;
        }

        public new void Start()
        {
            base.Start();
            new System.Threading.Thread(Receive) { IsBackground = true, Name = "Server events " + ChannelId }.Start();
        }

        private void Receive()
        {
            while (IsStarted)
            {
                try
                {
                    var config = (ServerRequestReader.ServerForChannelResolver as ConfigServerForChannelResolver)?.ConfigReader.GetCommonConfig();
                    var authInfo = new AuthInfo { UserName = config?.SuperUser, Password = config?.SuperPass, UserType = UserType.SuperUser };
                    var infoChannel = new Gardalor.ClientServer.InfoChannelRequest { ChannelId = ChannelId, AuthInfo = authInfo };
                    using (var reader = new ServerRequestReader(infoChannel))
                    {
                        // The server knows the info channel by its request id once it streams it.
                        System.Threading.ThreadPool.QueueUserWorkItem(_ =>
                        {
                            for (var i = 0; i < 10 && !Subscribe(infoChannel.Id, authInfo); i++)
                                System.Threading.Thread.Sleep(200);
                        });
                        object answer;
                        while (IsStarted && (answer = reader.GetNextObject()) != null)
                            if (answer is CoreEvent coreEvent && coreEvent.ChannelId == ChannelId)
                                GenerateEvent(coreEvent);
                    }
                }
                catch (Exception e)
                {
                    Log.Warning("Channel " + ChannelId + ": the server refused its events: " + e.Message);
                }
                System.Threading.Thread.Sleep(3000);
            }
        }

        private bool Subscribe(Guid infoChannelId, AuthInfo authInfo)
        {
            var subscription = new Gardalor.ClientServer.SubscribeEventsRequest(infoChannelId, new[] { new ChannelEventSubscription(ChannelId, EventTypes) },
                SelectedItems<Guid>.CreateNothing()) { ChannelId = ChannelId, AuthInfo = authInfo, TimeoutMs = 5000 };
            try
            {
                using (var reader = new ServerRequestReader(subscription))
                    reader.GetNextObject();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>Sends a client's channel commands on with the client's credentials, for channels of the config.</summary>
    public class ChannelCommandProcessor
    {
        public ChannelCommandProcessor(AuthInfo authInfo, Gardalor.Config.IChannelsConfigReader channelsConfigReader)
        {
            AuthInfo = authInfo;
            ChannelsConfigReader = channelsConfigReader;
        }

        public AuthInfo AuthInfo { get; }
        public Gardalor.Config.IChannelsConfigReader ChannelsConfigReader { get; }
    }
}
