using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;

namespace AnalystConfiguration
{
    public interface IChannelsConfigReader
    {
        // <gen>
        ChannelConfigEntry FindChannelConfig(Guid channelId);
        Gardalor.Config.ConfigProviding.IServerForChannelResolver ServerForChannelResolver { get; set; }
        ConnectionParameters ExtractProxyConnectionParameters(dynamic id);
        // </gen>
    }

    /// <summary>A channel as the channels config reader finds it.</summary>
    public class ChannelConfigEntry
    {
        public ChannelConfigEntry(Gardalor.Config.SecChannel chDef)
        {
            ChDef = chDef;
        }

        public Gardalor.Config.SecChannel ChDef { get; }
    }
}
