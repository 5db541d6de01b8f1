using System.Collections.Generic;
using System.Linq;

namespace Gardalor.Config
{
    /// <summary>What the client reads from the shared config about the logged-in user.</summary>
    public static class CommonConfigClientExtensions
    {
        /// <summary>
        /// The working server of a login: the server at that index in the config's server list
        /// (the first one when the index is out of range); null when the user is not in the config.
        /// </summary>
        public static SecServer GetServer(this CommonConfig config, string userName, int serverIndex)
        {
            if (config.GetUserByName(userName) == null)
                return null;
            return config.Servers.ElementAtOrDefault(serverIndex) ?? config.Servers.FirstOrDefault();
        }
    }

    /// <summary>
    /// The client's local form of the channel tree: a fresh tree of the same objects and channels,
    /// optionally without disabled channels and without objects left with no channels.
    /// </summary>
    public class LocalConfig
    {
        private CommonConfig _config;

        public void Initialize(CommonConfig config)
        {
            _config = config;
        }

        public ChannelsConfig ConstructLocalChannelsConfig(ChannelsConfig channelsConfig, bool keepDisabledChannels, bool keepEmptyObjects)
        {
            var local = new ChannelsConfig();
            local.RootSecObject = Copy(channelsConfig.RootSecObject, keepDisabledChannels, keepEmptyObjects) ?? new SecObject { Id = channelsConfig.RootSecObject.Id, Name = channelsConfig.RootSecObject.Name };
            return local;
        }

        private static SecObject Copy(SecObject source, bool keepDisabledChannels, bool keepEmptyObjects)
        {
            var copy = new SecObject { Id = source.Id, Name = source.Name };
            copy.channels = source.channels.Where(c => keepDisabledChannels || !c.IsDisabled).ToList();
            copy.childObjects = source.childObjects.Select(o => Copy(o, keepDisabledChannels, keepEmptyObjects)).Where(o => o != null).ToList();
            if (!keepEmptyObjects && copy.channels.Count == 0 && copy.childObjects.Count == 0)
                return null;
            return copy;
        }
    }
}

namespace App.Archiving
{
    using System.Collections.Generic;

    /// <summary>Deconstruction of dictionary entries (not in .NET Framework's KeyValuePair).</summary>
    internal static class KeyValuePairDeconstruction
    {
        public static void Deconstruct<TKey, TValue>(this KeyValuePair<TKey, TValue> pair, out TKey key, out TValue value)
        {
            key = pair.Key;
            value = pair.Value;
        }
    }
}
