using System;
using Gardalor.ConfigProviding;

namespace EventUtilities
{
    /// <summary>
    /// The single-server config file of this server as the config layer writes it: through the
    /// host's config writer (the file the server reads its config from), its server id from it.
    /// </summary>
    public class SingleServerConfigWriter : ISingleServerConfigWriter
    {
        private readonly ISingleServerConfigReader _reader;
        private readonly IServerConfigWriter _writer;

        public SingleServerConfigWriter(ISingleServerConfigReader reader, IServerConfigWriter writer)
        {
            _reader = reader;
            _writer = writer;
        }

        public Guid GetServerId() => _reader.TryGetServerId();

        public void SaveConfig(SingleServerConfig config) => _writer.WriteConfig(config);

        /// <summary>The config with the storage address it names is this server's single-server config from now on.</summary>
        public void UpdateSingleServerConfigStorageServerUrl(SingleServerConfig localSingleServerConfig) => _writer.WriteConfig(localSingleServerConfig);
    }
}

namespace AppEnvironment
{
    /// <summary>This server's settings from the config it holds: the super user's password hash.</summary>
    public class PlatformSettingsProvider : IPlatformSettingsProvider
    {
        private readonly ISingleServerConfigReader _reader;

        public PlatformSettingsProvider(ISingleServerConfigReader reader)
        {
            _reader = reader;
        }

        public ServerConfigurationInfo GetCurrentServerConfig() =>
            new ServerConfigurationInfo { RootPassHash = _reader.TryGetSingleServerConfig()?.Config?.SuperPass };
    }
}
