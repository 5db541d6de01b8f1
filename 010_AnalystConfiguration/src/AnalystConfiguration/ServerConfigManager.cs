/*
 * Builds, wires and starts the components behind the server configuration provider, then hands
 * that provider out. Create must run first, because it fills the non-readonly fields. In order, it
 * logs which storage files exist, builds the components, checks storage and license state,
 * upgrades an old config, ensures the storage location and merges pending port and server-config
 * changes into the common config. It then starts time sync, clients info sending, server list
 * refresh and the heartbeat, and launches a background port check. That check updates the current
 * server's ports and platform in local or remote storage and then starts the endless
 * synchronization loop. Event handlers from the synchronizer and the storage connector restart
 * parts of this setup later.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.ConfigProviding;
using Gardalor.Config;
using Gardalor.Network;
using Gardalor.ClientServer;
using Gardalor.Util;
using Gardalor.Util.TaskUtility;
using Gardalor.Common;
using ConfigStorage.StorageProviding;
using AccessRules;
using EventUtilities;
using AppEnvironment;

namespace AnalystConfiguration
{
    /// <summary>
    /// Менеджер конфигурации сервера.
    /// </summary>
    internal class ServerConfigManager : IServerConfigProviderSource, IAccessRule
    {
        #region Fields
        /// <summary>
        /// Kept so InitializeComponents can get the time service for the time synchronizer; the
        /// host info provider is also taken from it in the constructor.
        /// </summary>
        private readonly ClientRequestContext _requestContext;

        private readonly IRequestProcessorLocator _requestProcessorLocator;

        // Авторизатор
        private readonly IAuthorizator _pluginAuthorizator;

        /// <summary>
        /// Source of the port record store and server config store whose pending changes
        /// BeforeFunctionListActualize merges into the common config.
        /// </summary>
        private readonly ConfigStores _configStores;

        private readonly IAppServiceHost _serviceHost;

        private readonly IVideowallServerContext _serverContext;

        private readonly ArchiveSearchSource _archiveSearchSource;

        private readonly IHostInfoProvider _hostInfoProvider;

        private readonly CoreEventPublisher _eventPublisher;

        // Выбирает сервер из множества.
        private readonly IServerReserving _serverReserver;

        private readonly IPortNotifier _portNotifier;

        private readonly INotificationSettings _notificationSettings;

        private readonly IUserConfigHashProvider _userConfigHashProvider;

        /// <summary>
        /// This field and the other non-readonly component fields below stay null until Create
        /// calls InitializeComponents, so every method that uses them depends on Create having run.
        /// </summary>
        private PeriodicTimeSync _timeSync;

        private ServerConnectionTracker _connectionTracker;

        private VideowallLicenseGuard _licenseGuard;

        private StorageBootstrapper _storageBootstrapper;

        // Поставщик конфигурации сервера.
        private ReplicationArchiveProvider _configProvider;

        private ReservedServerMonitor _reservedServerMonitor;

        private ConfigSynchronizer _configSynchronizer;

        private HeartbeatMonitor _heartbeatMonitor;

        private ClientsInfoSender _clientsInfoSender;

        // Порты текущего сервера.
        private IServerPorts _serverPorts;
        #endregion

        #region Constructor
        /// <summary>
        /// Only stores dependencies and reads the host info provider from requestContext, so
        /// requestContext must not be null; nothing is started until Create.
        /// </summary>
        public ServerConfigManager(
            IAppServiceHost serviceHost,
            IVideowallServerContext serverContext,
            ArchiveSearchSource archiveSearchSource,
            ClientRequestContext requestContext,
            IRequestProcessorLocator requestProcessorLocator,
            IAuthorizator pluginAuthorizator,
            ConfigStores configStores,
            CoreEventPublisher eventPublisher,
            IServerReserving availabilityChecker,
            IPortNotifier portNotifier,
            INotificationSettings notificationSettings,
            IUserConfigHashProvider userConfigHashProvider)
        {
            _requestContext = requestContext;
            _serviceHost = serviceHost;
            _serverContext = serverContext;
            _archiveSearchSource = archiveSearchSource;
            _requestProcessorLocator = requestProcessorLocator;
            _pluginAuthorizator = pluginAuthorizator;
            _configStores = configStores;
            _hostInfoProvider = requestContext.GetHostInfoProvider();
            _eventPublisher = eventPublisher;
            // Stored under a different name and later passed to ReservedServerMonitor to choose
            // among servers.
            _serverReserver = availabilityChecker;
            _portNotifier = portNotifier;
            _notificationSettings = notificationSettings;
            _userConfigHashProvider = userConfigHashProvider;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The order of steps matters: ports are stored before InitializeComponents, which logs
        /// them; components exist before CheckStorageState, which uses _licenseGuard and
        /// _configProvider. The returned provider is the same instance GetProvider returns
        /// afterwards.
        /// </summary>
        public IServerConfigProvider Create(IServerPorts serverPorts)
        {
            LogCurrentStorageFiles();
            // Must be set before InitializeComponents, UpgradeOldConfig, EnsureStorageLocation and
            // the port check, which all read the current ports from it.
            _serverPorts = serverPorts;
            InitializeComponents();
            CheckStorageState();
            // Clears the observer's server list when storage is disabled, as CheckStorageState has
            // just done; any exception here is ignored so startup continues.
            try
            {
                if (!_serviceHost.StorageConnector().IsStorageEnabled())
                {
                    _serverContext.ConfigObserver().ClearAllServers();
                }
            }
            catch (Exception)
            {
            }
            UpgradeOldConfig();
            // Runs after the old config upgrade, so the storage location is set with the current
            // ports before the function list merge and the background tasks start.
            _storageBootstrapper.EnsureStorageLocation(_serverPorts);
            BeforeFunctionListActualize();
            StartTimeSync();
            // Starts the port check in the background; Create returns without waiting for it, so
            // the synchronization loop may start after the caller already has the provider.
            StartPortCheck();
            _clientsInfoSender.Restart();
            _reservedServerMonitor.StartServerListRefresh();
            _heartbeatMonitor.Start();
            return _configProvider;
        }

        /// <summary>
        /// Explicit interface implementation that refuses to hand out a provider until Create has
        /// built one.
        /// </summary>
        IServerConfigProvider IServerConfigProviderSource.GetProvider()
        {
            if (_configProvider == null)
            {
                throw new GardalorException("The server configue provider was not created using the Create function before receiving it.");
            }
            return _configProvider;
        }

        /// <summary>
        /// Merges pending changes from both stores into one copy of the common config and writes it
        /// back only if at least one store reported changes. It returns silently when storage is
        /// inactive or reading the config throws a corrupted or inactive exception.
        /// </summary>
        private void BeforeFunctionListActualize()
        {
            if (!_serverContext.ConfigDataProvider().GetStorageStatus().IsActive)
            {
                return;
            }

            IConfigDataProvider dataProvider = _serverContext.ConfigDataProvider();
            CommonConfig config;
            try
            {
                config = dataProvider.GetCommonConfig();
            }
            catch (ConfigStorageCorruptedException)
            {
                return;
            }
            catch (ConfigStorageInactiveException)
            {
                return;
            }

            IPortRecordStore portRecordStore = _configStores.GetPortRecordStore();
            // HasChanges is checked before ApplyTo, so an unchanged store leaves the config
            // untouched.
            bool isChangedPortRecords = portRecordStore.HasChanges(config);
            if (isChangedPortRecords)
            {
                portRecordStore.ApplyTo(config);
            }

            IServerConfigStore serverConfigStore = _configStores.GetServerConfigStore();
            bool isChangedServerConfig = serverConfigStore.HasChanges(config);
            if (isChangedServerConfig)
            {
                serverConfigStore.ApplyTo(config);
            }

            // A single UpdateCommonConfig call covers both stores; when neither changed, nothing
            // is written.
            if (isChangedPortRecords || isChangedServerConfig)
            {
                _serverContext.ConfigObserver().UpdateCommonConfig(config);
            }
        }
        #endregion

        #region Utility
        /// <summary>
        /// Only writes a debug line reporting whether three storage files exist; the paths are
        /// relative, so File.Exists resolves them against the process's current directory.
        /// </summary>
        private void LogCurrentStorageFiles()
        {
            Logger eccLogger = ErrorLog.GetLogger("Application");

            var serverConfigInfoFilePath = Path.Combine("ServerConfigs", "ServerConfigs", StoragePaths.StorageInfoFileName);
            var ServerConfigStatusFileExists = File.Exists(serverConfigInfoFilePath);
            var serverConfigStatusFilePath = Path.Combine("ServerConfigs", StoragePaths.ConfigStorageFolderName, StoragePaths.StorageStatusFileName);
            var serverConfigStatusFileExists = File.Exists(serverConfigStatusFilePath);
            var multiserverConfigFilePath = Path.Combine("ServerConfigs", StoragePaths.ConfigStorageFolderName, StoragePaths.ConfigFileName);
            var multiserverConfigFileExists = File.Exists(multiserverConfigFilePath);

            eccLogger.WriteDebug("storage files: " +
                $"\n\t 1) storage info: ({serverConfigInfoFilePath}) - {ServerConfigStatusFileExists}" +
                $"\n\t 2) storage status: ({serverConfigStatusFilePath}) - {serverConfigStatusFileExists}" +
                $"\n\t 3) multi server config: ({multiserverConfigFilePath}) - {multiserverConfigFileExists}");
        }

        /// <summary>
        /// One ConfigBackupManager instance is shared by the service host, server context,
        /// provider, reserved server monitor and synchronizer. The host and context are initialized
        /// before the components that take them are built.
        /// </summary>
        private void InitializeComponents()
        {
            // These settings feed the license guard, the server context and the heartbeat monitor.
            AppSettings settings = _serviceHost.LicenseProvider();
            ConfigBackupManager backupManager = new ConfigBackupManager(_serviceHost);
            TimeSynchronizer timeSynchronizer = new TimeSynchronizer(_requestContext.GetTimeService());
            _timeSync = new PeriodicTimeSync(timeSynchronizer);
            _connectionTracker = new ServerConnectionTracker();
            _licenseGuard = new VideowallLicenseGuard(settings);
            CloudMonitoringClient monitoringClient = new CloudMonitoringClient();
            MonitoringReporter monitoringReporter = new MonitoringReporter(_notificationSettings, monitoringClient);

            _userConfigHashProvider.Initialize();
            _serviceHost.Initialize(backupManager, _timeSync);
            // Gives the server context the same backup manager, connection tracker, license guard
            // and monitoring reporter that later components use.
            _serverContext.Initialize(backupManager, _connectionTracker, _licenseGuard, settings, monitoringReporter);

            _storageBootstrapper = new StorageBootstrapper(_serviceHost, _serverContext, _hostInfoProvider);
            ProxyAwareRequestProcessor requestProcessor = new ProxyAwareRequestProcessor(
                _requestProcessorLocator,
                _pluginAuthorizator,
                _serverContext,
                _serviceHost);
            _configProvider = new ReplicationArchiveProvider(
                _serviceHost.StorageConnector(),
                _archiveSearchSource,
                backupManager,
                _serviceHost.ConfigReader(),
                _serverContext,
                requestProcessor);

            // The reserved server monitor switches channels through this wrapper around the
            // provider and event publisher.
            ReservationChannelSwitcher channelSwitcher = new ReservationChannelSwitcher(_configProvider, _eventPublisher);
            _reservedServerMonitor = new ReservedServerMonitor(
                _serviceHost.StorageConnector(),
                _serviceHost.ConfigReader(),
                channelSwitcher,
                backupManager,
                _serverReserver);
            _heartbeatMonitor = new HeartbeatMonitor(
                settings,
                _serviceHost.StorageConnector(),
                monitoringReporter,
                _serverContext.ConfigDataProvider());

            ISingleServerConfigReader configReader = _serviceHost.ConfigReader();
            // Falls back to the session's server ID when the local config has none, for example
            // when the config reader returns Guid.Empty on a server without a stored ID.
            Guid serverId = configReader.TryGetServerId();
            if (Guid.Empty == serverId)
            {
                serverId = _serviceHost.ServerSessions().GetServerId();
            }

            _configSynchronizer = new ConfigSynchronizer(
                _serviceHost.StorageConnector(),
                serverId,
                _configProvider,
                configReader,
                backupManager,
                _serviceHost.AuthConfigClient());
            // A config change refreshes the server list and notifies the provider; a detach
            // re-ensures the storage location with the current ports.
            _configSynchronizer.ConfigChanged += OnConfigChanged;
            _configSynchronizer.ServerDetached += OnServerDetached;

            IStorageConnector storageConnector = _serviceHost.StorageConnector();
            // Combines the existing callback with OnStorageChanged by delegate addition, so
            // earlier subscribers keep firing and each storage change also restarts time sync.
            storageConnector.SetStorageChanged(storageConnector.ChangeCallback() + OnStorageChanged);

            _clientsInfoSender = new ClientsInfoSender(_serviceHost, _serverContext, _portNotifier);

            StorageLoggers.ServerLogger().WriteDebug(
                string.Format("Plugin configstorage.ServerID = {0}, ", serverId) +
                string.Format("serverPort = {0}, ", _serverPorts.GetServerPort()) +
                string.Format("sslServerPort = {0}", _serverPorts.GetSslServerPort()));
        }

        /// <summary>
        /// Refreshes the reserved server list before notifying the provider of the new config.
        /// </summary>
        private void OnConfigChanged(SingleServerConfig config)
        {
            _reservedServerMonitor.StartServerListRefresh();
            _configProvider.NotifyServerConfigChanged(config);
        }

        /// <summary>
        /// The task runs only the synchronous part of the async void method, up to its first await.
        /// Nothing awaits or observes it.
        /// </summary>
        private void StartPortCheck()
        {
            Task task = new Task(CheckServerPortAsync, TaskCreationOptions.LongRunning);
            task.Start();
        }

        /// <summary>
        /// Each start opens a new storage session for the time synchronizer; OnStorageChanged does
        /// the same after storage changes.
        /// </summary>
        private void StartTimeSync()
        {
            IServerConfigClient client = _serviceHost.StorageConnector().CreateStorageSession();
            _timeSync.Start(client);
        }

        /// <summary>
        /// Обновляет параметры текущего сервера в удалённом хранилище, повторяя попытки до успеха.
        /// </summary>
        private async Task UpdateRemoteServerAsync()
        {
            // Loops until an attempt succeeds, waiting 5000 ms between attempts. Each attempt
            // rereads the server ID and opens a new session, so a storage change between attempts
            // is picked up.
            bool updated = false;
            while (!updated)
            {
                Guid serverId = _serviceHost.ConfigReader().TryGetServerId();
                IStorageConnector storageConnector = _serviceHost.StorageConnector();
                StorageInfo storageInfo = storageConnector.GetStorageInfo();
                // A missing storage info only skips this log line; the session is still created.
                if (storageInfo != null)
                {
                    StorageLoggers.ServerLogger().WriteDebug(string.Format(
                        "StorageLocation from EditPortInRemoteStorage: . Url: {0}, StorageId: {1}",
                        storageInfo.StorageUrl,
                        storageInfo.StorageId));
                }

                IServerConfigClient client = storageConnector.CreateStorageSession();
                // Runs the blocking update calls on a long-running task so the retry loop itself
                // can await.
                updated = await TaskLauncher.RunLongRunningTaskAsync(() => TryUpdateRemoteServer(client, serverId));
                if (!updated)
                {
                    await Task.Delay(5000);
                }
            }
        }

        /// <summary>
        /// Returns false when there is no local single-server config, the server is not in it, or
        /// its TimeZoneId is null or whitespace.
        /// </summary>
        private bool HasTimeZone(Guid serverId)
        {
            SingleServerConfig config = _serviceHost.ConfigReader().TryGetSingleServerConfig();
            if (config is null)
            {
                return false;
            }
            return !string.IsNullOrWhiteSpace(config.Config.GetServer(serverId)?.TimeZoneId);
        }

        /// <summary>
        /// Sends the local time zone only when none is stored, then the status with the current
        /// ports, then platform information. A ConfigStorageException at any step returns false,
        /// and the whole sequence is retried, including steps that had already succeeded. Other
        /// exceptions propagate to the retry loop's caller.
        /// </summary>
        private bool TryUpdateRemoteServer(IServerConfigClient client, Guid serverId)
        {
            try
            {
                if (!HasTimeZone(serverId))
                {
                    string timeZoneId = GetLocalTimeZoneId();
                    client.SetServerName(serverId, timeZoneId);
                }
                client.UpdateServerStatus(serverId, _serverPorts);
                client.SetServerPlatform(serverId, _hostInfoProvider.GetPlatformInformation());
                return true;
            }
            catch (ConfigStorageException e)
            {
                StorageLoggers.LogException(e, "Error trying to update server parameters for ECC.");
                return false;
            }
        }

        /// <summary>
        /// Обновляет порты текущего сервера в локальном хранилище.
        /// </summary>
        private void UpdateLocalServer()
        {
            // Precondition: storage info and its StorageLocation must be present, since they are
            // read without checks here, unlike in the remote path.
            Guid serverId = _serviceHost.ConfigReader().TryGetServerId();
            IStorageConnector storageConnector = _serviceHost.StorageConnector();
            StorageInfo storageInfo = storageConnector.GetStorageInfo();
            string httpUrl = storageInfo.StorageLocation.HttpUrl;
            string httpExternalUrl = storageInfo.StorageLocation.HttpExternalUrl;
            string httpsExternalUrl = storageInfo.StorageLocation.HttpsExternalUrl;
            string host = UrlHelper.GetHostFromUrl(httpUrl);
            // New internal URLs keep the host of the current HTTP URL but use the current server
            // and SSL ports; the external URLs, auth info and storage ID are carried over
            // unchanged.
            string newHttpUrl = PortAddressFormatter.FormatUrl(host, _serverPorts.GetServerPort(), NetworkProtocol.Http);
            string newHttpsUrl = PortAddressFormatter.FormatUrl(host, _serverPorts.GetSslServerPort(), NetworkProtocol.Https);
            ServerLocation location = new ServerLocation(newHttpUrl, newHttpsUrl, httpExternalUrl, httpsExternalUrl);
            StorageInfo newStorageInfo = new StorageInfo(storageInfo.StorageAuthInfo, location, storageInfo.StorageId);
            StorageLoggers.ServerLogger().WriteDebug("ModifyStorageLocation from EditPortInLocalStorage: " + newStorageInfo.StorageLocation.HttpUrl);
            // Reconnects with the original auth info and the rebuilt location, so storage now
            // points at this server's current ports.
            storageConnector.ConnectStorage(storageInfo.StorageAuthInfo, newStorageInfo);

            IServerConfigObserver observer = _serverContext.ConfigObserver();
            observer.UpdateServerStatus(serverId, _serverPorts);
            observer.SetServerPlatform(serverId, _hostInfoProvider.GetPlatformInformation());
            // As in the remote path, the local time zone is written only when the stored config
            // lacks one for this server.
            if (!HasTimeZone(serverId))
            {
                string timeZoneId = GetLocalTimeZoneId();
                observer.SetServerAddress(serverId, timeZoneId);
            }
        }

        /// <summary>
        /// Re-ensures the storage location and refreshes the reserved server list after the
        /// synchronizer reports the server detached.
        /// </summary>
        private void OnServerDetached()
        {
            _storageBootstrapper.EnsureStorageLocation(_serverPorts);
            _reservedServerMonitor.StartServerListRefresh();
        }

        /// <summary>
        /// Does nothing without an old config. If forced upgrade is off and the single-server
        /// config file already exists, the old config is deleted without upgrading. Otherwise the
        /// old config gets the current server port, and any exception is logged rather than
        /// rethrown, so Create continues.
        /// </summary>
        private void UpgradeOldConfig()
        {
            CommonConfig oldConfig = ServerConfigUpdater.LoadOldConfig();
            if (oldConfig is null)
            {
                return;
            }

            bool singleServerConfigExists = File.Exists(Path.Combine("ServerConfigs", "ServerConfigs", "SingleServerConfig.CmnConf"));
            if (!ArchiveAccessPolicy.IsForcedUpgradeEnabled() && singleServerConfigExists)
            {
                StorageLoggers.ServerLogger().WriteDebug("The old config is, but the upgrade will not be, as there is SingleServerConffile.Delete the old config.");
                ServerConfigUpdater.DeleteOldConfig();
                return;
            }

            try
            {
                Guid serverId = _serviceHost.ConfigReader().TryGetServerId();
                ServerConfigUpdater updater = new ServerConfigUpdater(_serviceHost, _serverContext);
                updater.UpdateCurrentServerPort(serverId, oldConfig, _serverPorts.GetServerPort());
            }
            catch (Exception e)
            {
                ErrorLog.WriteException(e, "EXK: Error with an old configuration upgrade.");
            }
        }

        /// <summary>
        /// Clears the server list when storage is disabled, logging any error from that check. If
        /// storage is active, it updates the license state from the common config. Corrupted
        /// storage marks the provider unavailable; other exceptions from GetCommonConfig propagate
        /// to Create.
        /// </summary>
        private void CheckStorageState()
        {
            try
            {
                if (!_serviceHost.StorageConnector().IsStorageEnabled())
                {
                    _serverContext.ConfigObserver().ClearAllServers();
                }
            }
            catch (Exception e)
            {
                ErrorLog.WriteException(e, "Could not check whether the current EXC server is and deactivated if necessary");
            }

            IConfigDataProvider dataProvider = _serverContext.ConfigDataProvider();
            if (!dataProvider.GetStorageStatus().IsActive)
            {
                return;
            }

            try
            {
                CommonConfig config = dataProvider.GetCommonConfig();
                _licenseGuard.UpdateLicenseState(config);
            }
            catch (ConfigStorageCorruptedException e)
            {
                ErrorLog.WriteException(e, "EXC: Error when running configuration storage.The storage is damaged.");
                _configProvider.NotifyAvailabilityChanged(AvailabilityStatus.Unavailable);
            }
        }

        /// <summary>
        /// Uses the system's local time zone ID, whose format depends on the operating system's
        /// time zone database.
        /// </summary>
        private static string GetLocalTimeZoneId()
        {
            return TimeZoneInfo.Local.Id;
        }

        /// <summary>
        /// Called through the storage connector's change callback and restarts time sync with a
        /// fresh session, as StartTimeSync does.
        /// </summary>
        private void OnStorageChanged()
        {
            IServerConfigClient client = _serviceHost.StorageConnector().CreateStorageSession();
            _timeSync.Start(client);
        }

        /// <summary>
        /// Актуализирует порт текущего сервера в хранилище и запускает цикл синхронизации конфигурации.
        /// </summary>
        private async void CheckServerPortAsync()
        {
            bool? needUseIncreasedUpdateIntervals;
            try
            {
                // A missing common config yields null, and any read error yields false; both lead
                // to the 5000 ms delay below.
                needUseIncreasedUpdateIntervals = _serverContext.ConfigDataProvider().GetCommonConfig()?.NeedUseIncreasedUpdateIntervals;
            }
            catch
            {
                needUseIncreasedUpdateIntervals = false;
            }

            try
            {
                // With storage enabled, the update is made locally in one pass; otherwise the
                // remote update retries until it succeeds.
                if (_serviceHost.StorageConnector().IsStorageEnabled())
                {
                    UpdateLocalServer();
                }
                else
                {
                    await UpdateRemoteServerAsync();
                }
            }
            catch (ConfigStorageCorruptedException e)
            {
                ErrorLog.WriteException(e, "EXK: The storage is damaged.Could not actualize the port of the current server in it And the list is unrealized on the platform of functions.");
                _configProvider.NotifyAvailabilityChanged(AvailabilityStatus.Unavailable);
            }
            catch (ConfigStorageException e)
            {
                StorageLoggers.LogException(e, "Error checking the relevance of the server port and The list is unrealized on the platform of functions in the EXK.");
            }
            finally
            {
                // The finally block starts the loop even after a failed or corrupted-storage
                // update. For example, NeedUseIncreasedUpdateIntervals true gives 60000 ms, while
                // false or null gives 5000 ms.
                int delayMs = needUseIncreasedUpdateIntervals == true ? 60000 : 5000;
                // Started only after the port update finishes, which on the remote path can take
                // any number of 5-second retries; the loop task is not awaited.
                _ = Task.Run(() => ConfigSynchronizer.RunSynchronizationLoop(_configSynchronizer, delayMs));
            }
        }
        #endregion
    }
}
