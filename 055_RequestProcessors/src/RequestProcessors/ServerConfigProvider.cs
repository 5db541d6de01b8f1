/*
 * Reads and writes the server's local files (common config, server ID, server settings and action
 * config), each through its own CycledFileKeeper. Read methods log an error and return null or
 * Guid.Empty when a file can't be read. GetPortSettings combines the config, ID and settings reads
 * to choose the listening ports. Writes stamp the current edition and run-as-system flag into the
 * settings before saving.
 */
using System;
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;
using Gardalor.ConfigProviding;
using Gardalor.Security;
using Gardalor.Util;
using Logging;
using ServerCore;

using AppPaths = ServerCore.AppPaths;
namespace RequestProcessors
{
    internal class ServerConfigProvider : IServerConfigurator, IAnalyticsLifecycle, ISingleServerConfigReader, IServerSettingsCache, IServerIdentity, IServerSettingsSource
    {
        /// <summary>
        /// Each keeper is bound to one AppPaths location. All four are created in the constructor
        /// and never replaced.
        /// </summary>
        private readonly CycledFileKeeper<CommonConfig>          mConfigFileKeeper;
        private readonly CycledFileKeeper<string>                mServerIdFileKeeper;
        private readonly CycledFileKeeper<ServerSettings>        mServerSettingsFileKeeper;
        private readonly CycledFileKeeper<ActionConfig>          mActionConfigFileKeeper;

        /// <summary>
        /// Updated only by a successful TryGetServerSettings. GetCachedServerSettings returns null
        /// until that happens, and later writes do not refresh it.
        /// </summary>
        private ServerSettings mServerSettings;

        private readonly Logger mLogSource = LoggerFactory.GetLogger("ConfigStorage_Server");

        public ServerConfigProvider()
        {
            mConfigFileKeeper          = new CycledFileKeeper<CommonConfig>(AppPaths.GetConfigPath(), mLogSource, true, false);
            mServerIdFileKeeper        = new CycledFileKeeper<string>(AppPaths.GetServerIdPath(), mLogSource, true, true);
            mServerSettingsFileKeeper  = new CycledFileKeeper<ServerSettings>(AppPaths.GetServerSettingsPath(), mLogSource, true, false);
            mActionConfigFileKeeper    = new CycledFileKeeper<ActionConfig>(AppPaths.GetActionConfigPath(), mLogSource, true, false);
        }

        /// <summary>
        /// Returns a new SingleServerConfig wrapper on each call, or null after logging when the
        /// config file can't be read.
        /// </summary>
        public SingleServerConfig TryGetSingleServerConfig()
        {
            if (!mConfigFileKeeper.TryGetData(out var commonConfig))
            {
                mLogSource.Error("SingleServerConfigModifier Could not read the server configuration file");
                return null;
            }

            return new SingleServerConfig(commonConfig);
        }

        /// <summary>
        /// Returns Guid.Empty when the file can't be read. The Guid constructor throws
        /// FormatException if the stored text is not a valid GUID.
        /// </summary>
        public Guid TryGetServerId()
        {
            if (!mServerIdFileKeeper.TryGetData(out var strGuid))
            {
                mLogSource.Error("SingleServerConfigModifier Could not read the server ID");
                return Guid.Empty;
            }

            return new Guid(strGuid);
        }

        /// <summary>
        /// Besides returning the settings, a successful read replaces the cached copy that
        /// GetCachedServerSettings returns.
        /// </summary>
        public ServerSettings TryGetServerSettings()
        {
            if (!mServerSettingsFileKeeper.TryGetData(out var serverSettings))
            {
                mLogSource.Error("SingleServerConfigModifier Could not read the server configuration file");
                return null;
            }

            mServerSettings = serverSettings;
            return serverSettings;
        }

        /// <summary>
        /// Port choice depends on what is readable. With no common config, it uses the settings'
        /// ServerPort plus the default SSL port, so ServerPort 9000 gives (9000, DefaultSslPort);
        /// with no settings either, it returns (8080, DefaultSslPort). With a config, it uses the
        /// matching server's Port and SslPort.
        /// </summary>
        public PortPair GetPortSettings()
        {
            var cachedServerConfig = TryGetSingleServerConfig();
            var defaultPorts = new PortPair(8080, NetworkAddressHelper.DefaultSslPort);

            if (cachedServerConfig == null)
            {
                var cachedServerSettings = TryGetServerSettings();
                return cachedServerSettings != null
                     ? new PortPair(cachedServerSettings.ServerPort, NetworkAddressHelper.DefaultSslPort)
                     : defaultPorts;
            }

            // If the ID can't be read, Guid.Empty is used for the lookup. When no server matches,
            // the defaults are returned.
            var serverId = TryGetServerId();
            var server = cachedServerConfig.Config.GetServer(serverId);
            if (server == null)
            {
                return defaultPorts;
            }

            return new PortPair(server.Port, server.SslPort);
        }

        public void ImportServerConfig(SingleServerConfig config)
        {
            mConfigFileKeeper.TrySaveData(config.Config);
        }

        /// <summary>
        /// Creates a new random ID on every call and writes it to the ID file, replacing any stored
        /// one. The result of TrySaveData is not checked.
        /// </summary>
        public Guid GetServerId()
        {
            var id = Guid.NewGuid();
            mServerIdFileKeeper.TrySaveData(id.ToString());
            return id;
        }

        /// <summary>
        /// The edition and run-as-system flags are corrected on the passed object before it is
        /// saved. The object is changed in place, so the caller sees the changes too.
        /// </summary>
        public void WriteServerSettings(ServerSettings sSettings)
        {
            CheckMacroscopeEditionSettings(ref sSettings);
            mServerSettingsFileKeeper.TrySaveData(sSettings);
        }

        /// <summary>
        /// Default settings are sized by the machine's CPU count, given the supplied certificate,
        /// then saved through WriteServerSettings. The returned object is not placed in the cache.
        /// </summary>
        public ServerSettings CreateServerSettings(SslCertificate certificate)
        {
            var defaultServerSettings = ServerSettings.GetDefaultServerSettings(AnalyticsQueryCatalog.GetApplicationData().GetCpuCount());
            defaultServerSettings.SslCertificate = certificate;

            CheckIsServerNotSystemConfiguration(defaultServerSettings);

            WriteServerSettings(defaultServerSettings);
            return defaultServerSettings;
        }

        public bool TryGetActionConfig(out ActionConfig config)
        {
            return mActionConfigFileKeeper.TryGetData(out config);
        }

        /// <summary>
        /// Overwrites the edition with the current server edition whenever the two differ, then
        /// also updates the run-as-system flag.
        /// </summary>
        private void CheckMacroscopeEditionSettings(ref ServerSettings serverSettings)
        {
            if (serverSettings.MacroscopEdition != MacroscopEditionCapabilities.GetCurrentServerEdition())
            {
                serverSettings.MacroscopEdition = MacroscopEditionCapabilities.GetCurrentServerEdition();
            }

            CheckIsServerNotSystemConfiguration(serverSettings);
        }

        public ServerSettings GetCachedServerSettings()
        {
            return mServerSettings;
        }

        /// <summary>
        /// The flag is true when the process is not running as the system account. If the check
        /// throws, the error is logged and the flag keeps its previous value.
        /// </summary>
        private static void CheckIsServerNotSystemConfiguration(ServerSettings configServerSettings)
        {
            try
            {
                var isServerNotSystem = !RunAsSystemChecker.IsAppRunAsSystem();
                if (configServerSettings.IsServerRunNotAsSystem != isServerNotSystem)
                {
                    configServerSettings.IsServerRunNotAsSystem = isServerNotSystem;
                }
            }
            catch (Exception ex)
            {
                // Logged with an empty message, and not rethrown, so saving or creating settings
                // goes on after a failed check.
                LoggerFactory.LogError(ex, "");
            }
        }
    }
}
