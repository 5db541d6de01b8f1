using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class MultiServerConfigReader : Gardalor.Config.IMultiServerConfigReader
    {
        public MultiServerConfigReader()
        {
        }

        public MultiServerConfigReader(dynamic configHolder)
        {
            ConfigHolder = configHolder;
        }

        public dynamic ConfigHolder { get; set; }

        private Gardalor.Config.CommonConfig Config => ConfigHolder?.GetConfig();

        public bool ConfigExists => Config != null;

        /// <summary>The servers of the holder's current config (none while it has no config).</summary>
        public IEnumerable<Gardalor.Config.SecServer> Servers => Config?.Servers ?? new List<Gardalor.Config.SecServer>();

        /// <summary>The name of the server with the id, or null when the config has no such server.</summary>
        public string GetServerName(Guid serverId) => Config?.GetServerOrNull(serverId)?.Name;
    }
}
