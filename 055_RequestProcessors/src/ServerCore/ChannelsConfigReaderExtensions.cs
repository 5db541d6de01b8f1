using System.Collections.Generic;
using System.Linq;
using Gardalor.Config;

namespace ServerCore
{
    /// <summary>Members the request layer reads from a channels config reader beyond its 029 contract.</summary>
    public static class ChannelsConfigReaderExtensions
    {
        extension(IChannelsConfigReader reader)
        {
            /// <summary>The server has a channels config (its reader lists channels, possibly none).</summary>
            public bool ConfigExists => reader.SecChannels != null;

            /// <summary>Every channel of the config with its bindings (a channel without bindings is left out).</summary>
            public IEnumerable<ChannelFullConfig> GetAllConfigs() =>
                reader.SecChannels.Select(c => reader.FindChannelConfig(c.Id)).Where(c => c != null && c.Bindings != null).ToList();
        }
    }
}
