using System;
using System.Collections.Generic;
using AppServices;
using Gardalor.Config;
using ServerCore;

namespace DecodingServerHost
{
    /// <summary>
    /// The decoding server's channel config: it has none of its own. Each client's subscription
    /// carries the decoding settings of its channel, so every channel decodes by them.
    /// </summary>
    class DecodingServerConfigModule : HostModule
    {
        public override void RegisterServices(ModuleServiceRegistry services, ModuleRegistrationContext context)
        {
            services.AddSingleton<IChannelsConfigReader, NoChannelsConfigReader>();
        }
    }

    /// <summary>A channel config with no channels.</summary>
    class NoChannelsConfigReader : IChannelsConfigReader
    {
        public IEnumerable<SecChannel> SecChannels => new SecChannel[0];

        public ChannelFullConfig FindChannelConfig(Guid channelId)
        {
            return null;
        }
    }

    /// <summary>The decoding server's common config: an empty one, as it reads no config store.</summary>
    class CommonConfigHolder : ICommonConfigReader
    {
        private readonly CommonConfig config = new CommonConfig();

        public CommonConfig GetCommonConfig()
        {
            return config;
        }
    }
}
