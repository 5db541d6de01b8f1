using System;
using System.Collections.Generic;
using ServerCore;

namespace Gardalor.Config
{
    /// <summary>Reads the channels of the config: each channel's settings with its bindings.</summary>
    public interface IChannelsConfigReader
    {
        bool ConfigExists { get; }
        IEnumerable<SecChannel> SecChannels { get; }
        ChannelFullConfig FindChannelConfig(Guid channelId);
        IEnumerable<ChannelFullConfig> GetAllConfigs();
    }
}
