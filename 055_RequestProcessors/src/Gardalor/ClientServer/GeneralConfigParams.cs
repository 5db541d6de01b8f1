using System;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using ServerCore;

namespace Gardalor.ClientServer
{
    /// <summary>The general values of the server's stored config (ISingleServerConfigReader); the name is this server's in it.</summary>
    public class GeneralConfigParams : IGeneralConfigParamsReader
    {
        private readonly ISingleServerConfigReader reader;

        public GeneralConfigParams(ISingleServerConfigReader reader)
        {
            this.reader = reader;
        }

        private CommonConfig Config => reader.TryGetSingleServerConfig()?.Config;

        public bool ConfigExists => Config != null;
        public Guid Id => Config?.Id ?? Guid.Empty;
        public Guid RevId => Config?.RevId ?? Guid.Empty;
        public DateTime TimeStamp => Config?.TimeStamp ?? DateTime.MinValue;
        public string Name => Config?.GetServer(ServerCoreAccessor.GetServerId())?.Name;
    }
}
