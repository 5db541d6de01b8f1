extern alias a010;
using System;
using System.Collections.Generic;
using Gardalor.Config;
using Gardalor.Config.ConfigHash;

namespace Gardalor.ConfigProviding
{
    /// <summary>
    /// The config hashes the client last saw, one file per config and user under the folder it is
    /// given (010's hash cache); a config and user never seen give an empty hash.
    /// </summary>
    public class SingleUserConfigHashCache : a010::Gardalor.ConfigProviding.SingleUserConfigHashCache, ISingleUserConfigHashCache
    {
        public SingleUserConfigHashCache(string directory) : base(directory)
        {
        }

        public new string GetConfigHash(Guid configId, Guid userId) => base.GetConfigHash(configId, userId) ?? string.Empty;
    }

    /// <summary>
    /// The client's copies of the user configs it loaded, kept in memory as serialised bytes (a copy:
    /// later changes of the caller's object do not reach it), by config and each of its users.
    /// </summary>
    public class SingleUserConfigCache : ISingleUserConfigCache
    {
        private readonly Dictionary<string, byte[]> _configs = new Dictionary<string, byte[]>();

        public void SaveConfig(CommonConfig config)
        {
            var data = Gardalor.Util.SerializationHelper.Serialize(config);
            lock (_configs)
                foreach (var user in config.Users)
                    _configs[config.Id + "/" + user.Id] = data;
        }

        /// <summary>The copy saved for the config and user; null when none is.</summary>
        public CommonConfig GetConfig(Guid configId, Guid userId)
        {
            byte[] data;
            lock (_configs)
                if (!_configs.TryGetValue(configId + "/" + userId, out data))
                    return null;
            return (CommonConfig)Gardalor.Util.SerializationHelper.Deserialize(data);
        }
    }
}

namespace LocalizedMessages
{
    using Localization;

    public static class ConfigStrings
    {
        public static class ConfigMessages
        {
            /// <summary>The user's config could not be loaded from the server.</summary>
            public static string UserConfigNotLoaded() =>
                LocalizationStore.GetInstance().GetString("Config.UserConfigNotLoaded");
        }
    }
}
