using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    /// <summary>The servers of the system and the server each channel is bound to.</summary>
    [Serializable]
    public class ServersConfig
    {
        public ServersConfig()
        {
        }

        /// <summary>The servers and channel bindings of a common config.</summary>
        public ServersConfig(CommonConfig config)
        {
            if (config == null)
                return;
            Servers = config.Servers;
            ChannelBindings = config.ChannelsBindings;
        }

        public Dictionary<Guid, ChannelBindings> ChannelBindings { get; set; } = new Dictionary<Guid, ChannelBindings>();
        public List<SecServer> Servers { get; set; } = new List<SecServer>();
    }
}
