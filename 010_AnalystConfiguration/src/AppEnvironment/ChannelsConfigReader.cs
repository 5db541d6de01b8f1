using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ChannelsConfigReader : AnalystConfiguration.IChannelsConfigReader
    {
        /// <summary>The channels of the config the server holds (its common config reader).</summary>
        public ChannelsConfigReader(Gardalor.Config.ICommonConfigReader serverConfig)
        {
            ConfigHolder = new ServerConfigHolder(serverConfig);
        }

        public ChannelsConfigReader()
        {
        }

        public ChannelsConfigReader(dynamic configHolder)
        {
            ConfigHolder = configHolder;
        }

        public dynamic ConfigHolder { get; set; }

        public class ServerConfigHolder
        {
            private readonly Gardalor.Config.ICommonConfigReader _reader;

            public ServerConfigHolder(Gardalor.Config.ICommonConfigReader reader)
            {
                _reader = reader;
            }

            public Gardalor.Config.CommonConfig GetConfig() => _reader.GetCommonConfig();
        }

        /// <summary>Resolves which server hosts a channel.</summary>
        public Gardalor.Config.ConfigProviding.IServerForChannelResolver ServerForChannelResolver { get; set; }

        /// <summary>The channels of the holder's current config (none while it has no config).</summary>
        public IEnumerable<Gardalor.Config.SecChannel> SecChannels
        {
            get
            {
                Gardalor.Config.CommonConfig config = ConfigHolder?.GetConfig();
                return config == null ? new List<Gardalor.Config.SecChannel>() : config.ChannelsConfig.SecChannels;
            }
        }

        /// <summary>The channel in the holder's current config, or null.</summary>
        public ServerCore.ChannelFullConfig FindChannelConfig(Guid channelId)
        {
            Gardalor.Config.CommonConfig config = ConfigHolder?.GetConfig();
            var channel = config?.ChannelsConfig.GetChannel(channelId);
            return channel == null ? null : new ServerCore.ChannelFullConfig { ChDef = channel };
        }

        public ConnectionParameters ExtractProxyConnectionParameters(dynamic channelId)
        {
            throw new NotSupportedException("Proxy connection parameters come from the hosting server's channel config.");
        }

    }
}
