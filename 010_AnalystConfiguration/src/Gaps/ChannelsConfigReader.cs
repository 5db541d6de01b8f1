using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ChannelsConfigReader : AnalystConfiguration.IChannelsConfigReader
    {
        public ChannelsConfigReader()
        {
        }

        public ChannelsConfigReader(dynamic configHolder)
        {
            ConfigHolder = configHolder;
        }

        public dynamic ConfigHolder { get; set; }

        /// <summary>Resolves which server hosts a channel.</summary>
        public Gardalor.Config.ConfigProviding.IServerForChannelResolver ServerForChannelResolver { get; set; }

        /// <summary>The channel in the holder's current config, or null.</summary>
        public AnalystConfiguration.ChannelConfigEntry FindChannelConfig(Guid channelId)
        {
            Gardalor.Config.CommonConfig config = ConfigHolder?.GetConfig();
            var channel = config?.ChannelsConfig.GetChannel(channelId);
            return channel == null ? null : new AnalystConfiguration.ChannelConfigEntry(channel);
        }

        public ConnectionParameters ExtractProxyConnectionParameters(dynamic channelId)
        {
            throw new NotSupportedException("Proxy connection parameters come from the hosting server's channel config.");
        }

    }
}
