using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using ServerConnection;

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

        /// <summary>Where the gateway takes the channel from: the server the channel is bound to, or null.</summary>
        public CameraStreamsStatistics.ProxyConnectionParameters ExtractProxyConnectionParameters(Guid channelId)
        {
            var config = _configReader.GetCommonConfig();
            var server = config?.GetServerByChannel(channelId);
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
    /// has and the client's credentials. Receiving the server's streams over it is not built (see GAPS.md).
    /// </summary>
    public class CameraService
    {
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

    /// <summary>The events of one gateway channel: which kinds it takes, and whether it runs.</summary>
    public class ChannelEventReceiver
    {
        public ChannelEventReceiver(Guid channelId, bool active)
        {
            ChannelId = channelId;
            Active = active;
        }

        public Guid ChannelId { get; }
        public bool Active { get; private set; }
        public ChannelEventTypes EventTypes { get; private set; }

        public void ApplyChannelEventTypes(ChannelEventTypes eventTypes)
        {
            EventTypes = eventTypes;
        }

        public void Start()
        {
            Active = true;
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
