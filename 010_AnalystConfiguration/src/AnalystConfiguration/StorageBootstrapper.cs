/*
 * Makes sure the server has a storage location at startup, creating one on this server when none
 * is usable. EnsureStorageLocation inspects the stored storage info and the local single-server
 * config, then either creates storage locally, writes a fresh local config, or leaves things as
 * they are. CreateCurrentStorage builds the config to host, reusing the local one where
 * GetLocalSingleServerConfig allows. It strips some settings and the union users, saves the result
 * as the common config, removes the server from the observer, stores the single-server config, and
 * finally connects storage at the given address on the main and SSL ports.
 */
using Gardalor.ClientServer.Videowall;
using System;
using System.Linq;
using AccessRules;
using AppEnvironment;
using ConfigStorage.StorageProviding;
using EventUtilities;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using LocalizationResources;

namespace AnalystConfiguration
{
    // Создает ECC на текущем ЦВ.
    internal class StorageBootstrapper
    {
        private readonly IStorageConnector storageLocationService;
        private readonly ISingleServerConfigReader singleConfigReader;
        private readonly ISingleServerConfigWriter networkInfoResolver;
        private readonly IVideowallConfigStore storageService;
        private readonly IServerConfigObserver serverConfigObserver;
        private readonly IPlatformSettingsProvider serverController;
        private readonly IHostInfoProvider serverInfoFactory;
        private readonly Logger logger = StorageLoggers.ServerLogger();

        /// <summary>
        /// Arguments are not null-checked; the services are pulled from the two aggregators once,
        /// here.
        /// </summary>
        public StorageBootstrapper(IAppServiceHost serverAggregator, IVideowallServerContext serverWCFObjectsAggregator,
            IHostInfoProvider serverInfoFactory)
        {
            this.serverInfoFactory = serverInfoFactory;
            singleConfigReader = serverAggregator.ConfigReader();
            storageService = serverAggregator.VideowallConfigStore();
            networkInfoResolver = serverAggregator.ServerSessions();
            storageLocationService = serverAggregator.StorageConnector();
            serverController = serverAggregator.ServerConfigProvider();
            serverConfigObserver = serverWCFObjectsAggregator.ConfigObserver();
        }

        /// <summary>
        /// An empty url or a Guid.Empty id means storage is created locally. A set url with no
        /// local config only writes a new single-server config pointing at 127.0.0.1. A local
        /// config whose first server id differs from the current id also means storage is created
        /// locally. Otherwise nothing changes.
        /// </summary>
        public void EnsureStorageLocation(IServerPorts serverPorts)
        {
            StorageInfo storageInfo = storageLocationService.GetStorageInfo();
            string serverUrl = storageInfo.StorageUrl;
            Guid storageIdFromStorageInfo = storageInfo.StorageId;
            if (string.IsNullOrEmpty(serverUrl) || storageIdFromStorageInfo.Equals(Guid.Empty))
            {
                StorageLoggers.ServerLogger().Trace($"Create an EXC on the current server because there is no EXC address or its ID. StorageUrl: {serverUrl}, storageId: {storageIdFromStorageInfo}");
                CreateCurrentStorage("127.0.0.1", serverPorts, serverInfoFactory.CreatePlatformInformation());
                return;
            }

            SingleServerConfig localSingleServerConfig = singleConfigReader.TryGetSingleServerConfig();
            Guid currentServerId = singleConfigReader.TryGetServerId();
            // By this point serverUrl is known to be non-empty, so this branch is taken whenever
            // the local config is missing.
            if (localSingleServerConfig == null && !string.IsNullOrEmpty(serverUrl))
            {
                const string tempUrl = "127.0.0.1";
                var singleServerConfig = CreateSingleServerConfig(tempUrl, serverPorts, serverInfoFactory.CreatePlatformInformation());
                networkInfoResolver.UpdateSingleServerConfigStorageServerUrl(singleServerConfig);
                return;
            }

            // Only the first listed server is compared with the current server id.
            if (localSingleServerConfig == null || localSingleServerConfig.Config.Servers.First().Id != currentServerId)
            {
                StorageLoggers.ServerLogger().Trace("Create an ECC on the current server, because there is no single-trigger config or it is broken (it does not contain the current server). " + 
                                          $"serverConfig == null: {localSingleServerConfig == null}, serverId: {currentServerId}");
                CreateCurrentStorage("127.0.0.1", serverPorts, serverInfoFactory.CreatePlatformInformation());
            }
        }

        /// <summary>
        /// Builds a one-server common config with the current server id, the default name numbered
        /// 1, empty license params, and the given IP and ports. The root password hash comes from
        /// the current server config.
        /// </summary>
        private SingleServerConfig CreateSingleServerConfig(string defaultServerIp, IServerPorts serverPorts, PlatformInformation serverInfo)
        {
            var currentServer = new SecServer
            {
                Id = singleConfigReader.TryGetServerId(),
                Name = string.Format(ViewProfileLabels.DefaultServerNames.GetText(), 1),
                LicParams = new LicParams(),
                PlatformInformation = serverInfo,
                ServerNetworkInfo = new ServerNetworkInfo
                {
                    Ip = defaultServerIp,
                    Port = serverPorts.GetMainPort(),
                    SslPort = serverPorts.GetSslPort(),
                }
            };
            var commonConfig = new CommonConfig(serverController.GetCurrentServerConfig().RootPassHash);
            commonConfig.AddServer(currentServer);
            return new SingleServerConfig(commonConfig);
        }

        private void CreateCurrentStorage(string defaultServerIp, IServerPorts serverPorts, PlatformInformation serverInfo)
        {
            var storageLocation = new ServerLocation(defaultServerIp, serverPorts.GetMainPort(), serverPorts.GetSslPort());
            logger.Trace($"Initiate the creation of the EXC on the current server, the port: {serverPorts.GetMainPort()}");
            SingleServerConfig localSingleServerConfig = GetLocalSingleServerConfig(defaultServerIp, serverPorts, serverInfo);
            logger.Trace($"Make a complete backup config, revid: {localSingleServerConfig.Config.RevId}");
            // The hosted config gets a new Id, and its bot and cloud settings are reset to new
            // objects. Proxy settings are replaced only when they already exist.
            localSingleServerConfig.Config.Id = Guid.NewGuid();
            localSingleServerConfig.Config.BotServiceSettings = new Gardalor.MessengerBotIntegrationDTO.BotServiceSettings();
            localSingleServerConfig.Config.CloudSettings = new Gardalor.CloudIntegration.CloudSettings();
            if (localSingleServerConfig.Config.MonitoringInfo?.ProxySettings != null)
            {
                localSingleServerConfig.Config.MonitoringInfo.ProxySettings = new MonitoringProxySettings();
            }

            // ToList finishes the query before RemoveUsers modifies the user list.
            var unionUsers = localSingleServerConfig.Config.Users.Where(user => user.IsUnionUser).ToList();
            localSingleServerConfig.Config.RemoveUsers(unionUsers);

            // A deep copy is saved, so the saved common config is a separate object from the one
            // passed on below.
            storageService.SaveCommonConfig(localSingleServerConfig.Config.GetDeepCopy());

            logger.Trace($"Initiate the creation of the current EXK");
            var serverIdOfSingleServerConfig = singleConfigReader.TryGetServerId();
            // The same server id is removed from the observer and becomes the StorageId in the
            // StorageInfo below.
            serverConfigObserver.RemoveServer(serverIdOfSingleServerConfig);

            logger.Trace($"Save SingeServer config, Revid: {localSingleServerConfig.Config.RevId}");
            networkInfoResolver.UpdateSingleServerConfigStorageServerUrl(localSingleServerConfig);

            logger.Trace($"Expose authorization parameters + access to the ECC on the server." +
                                      $"StorageURL: {storageLocation.HttpUrl}, StorageId: {serverIdOfSingleServerConfig}");
            // The storage credentials are the superuser pair from the config that was just saved.
            var storageAuthInfo = AuthInfo.CreateFromStrings(localSingleServerConfig.Config.SuperUser, localSingleServerConfig.Config.SuperPass);
            var storageInfo = new StorageInfo(storageAuthInfo, storageLocation, serverIdOfSingleServerConfig);
            StorageLoggers.ServerLogger().Trace("ModifyStorageLocation from CreateCurrentStorage: " + storageInfo.StorageUrl);
            storageLocationService.ConnectStorage(storageAuthInfo, storageInfo);
        }

        /// <summary>
        /// There are three outcomes. With no config, or with more than one server (for example
        /// ServersCount 2), a fresh config is built. With one server whose id differs from the
        /// current one, the config is kept but its server id is replaced (new id first, then old
        /// id). Otherwise the existing config is returned unchanged.
        /// </summary>
        private SingleServerConfig GetLocalSingleServerConfig(string defaultServerIp, IServerPorts serverPorts, PlatformInformation platformInformation)
        {
            var serverId = singleConfigReader.TryGetServerId();
            var singleServerConfig = singleConfigReader.TryGetSingleServerConfig();
            if (singleServerConfig == null || singleServerConfig.Config.ServersCount > 1)
            {
                logger.Trace($"Create an ECC based on a new config.Since the config no or single-server config contains more servers than: {singleServerConfig?.Config.ServersCount ?? 0} ");
                return CreateSingleServerConfig(defaultServerIp, serverPorts, platformInformation);
            }

            if (singleServerConfig.Config.Servers.First().Id != serverId)
            {
                logger.Trace($"Create an ECC based on the old single-server config.But changing Serverid in it.OldServerid: {singleServerConfig.Config.Servers.First().Id}, currentServerId: {serverId}; channelsCount = {singleServerConfig.Config.ChannelsConfig.SecChannelsCount}.");
                var oldServerId = singleServerConfig.Config.Servers.First().Id;
                return CommonConfigExtensions.ReplaceServerId(singleServerConfig, serverId, oldServerId);
            }

            logger.Trace($"Create an ECC based on the old config;ChannelScount =. {singleServerConfig.Config.ChannelsConfig.SecChannelsCount}, serversCount = {singleServerConfig.Config.ServersCount}.");
            return singleServerConfig;
        }
    }
}
