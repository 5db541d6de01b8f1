using Gardalor.Config;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class CommonConfigExtension
    {
        /// <summary>
        /// Before the config is stored: each channel should be bound to a server of the config. Channels
        /// without a binding, or bound to a server the config lacks, are logged (the config is stored as it is).
        /// </summary>
        public static void CheckChannelBindingsInConfig(CommonConfig config)
        {
            if (config?.ChannelsConfig?.SecChannels == null)
                return;
            foreach (var channel in config.ChannelsConfig.SecChannels)
            {
                var bindings = config.TryGetBindings(channel.Id);
                if (bindings == null || !config.Servers.Exists(server => server.Id == bindings.ServerId))
                    ErrorLog.GetLogger("Application").WriteDebug(string.Format("Channel {0} is bound to no server of the config.", channel.Id));
            }
        }
    }
}
