using System;
using Gardalor.Config;

namespace RequestProcessors
{
    /// <summary>The config's lookups as the REST channel mappers call them.</summary>
    internal static class CommonConfigExtension
    {
        /// <summary>The channel's bindings, null when the config holds none for it.</summary>
        public static ChannelBindings TryGetBindings(CommonConfig config, Guid channelId) => config.TryGetBindings(channelId);
    }
}
