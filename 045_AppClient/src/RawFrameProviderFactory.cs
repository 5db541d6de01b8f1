/*
 * Creates raw frame providers by channel id, checking the injected channel config reader before
 * handing creation to ConfigLockHelper. A channel that fails any check yields null rather than an
 * exception.
 */
namespace App.Client
{
    using System;
    using Gardalor.Config;
    using Gardalor.RealTimeFrameProviding;
    using AppServices;

    internal class RawFrameProviderFactory : FrameProviderFactoryBase
    {
        private readonly IChannelsConfigReader configReader;

        public RawFrameProviderFactory(IChannelsConfigReader channelsConfigReader)
        {
            if (channelsConfigReader == null)
            {
                throw new ArgumentNullException(nameof(channelsConfigReader));
            }

            configReader = channelsConfigReader;
        }

        public IRawFramesProvider CreateFrameProvider(Guid channelId)
        {
            var channel = configReader.FindChannelConfig(channelId)?.ChDef;
            // Returns null when the channel has no config or definition, is disabled, has proxying
            // off, or is reported unavailable, so callers must handle null.
            if (channel == null || channel.IsDisabled || !channel.IsProxyEnabled || !ConfigLockHelper.IsChannelAvailable(channelId))
            {
                return null;
            }

            return ConfigLockHelper.CreateFrameProvider(channelId);
        }
    }
}
