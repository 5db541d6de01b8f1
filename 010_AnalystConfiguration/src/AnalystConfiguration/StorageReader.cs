/*
 * Serves and saves a shared common configuration, plan images, a video wall layout and per-server
 * remote-client reports, all kept in a ConfigurationStore. Nearly every read and write first
 * checks that the store reports an active status. Reads go through GetCommonConfig, which throws
 * an inactive exception when storage is not active and turns any load failure into a
 * corrupted-storage exception; many public methods call it only as that check. Writes load the
 * config, change it, and pass it to UpdateCommonConfig, which rejects stale revisions, assigns a
 * new revision, refreshes the cached serialized bytes, saves, and starts background validation.
 * Activation rebuilds storage from a backup provider's config, plans and video wall data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.ClientServer.Videowall;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.Schedule;
using Gardalor.Util;
using Gardalor.Util.TaskUtility;
using ConfigStorage.Common;

namespace AnalystConfiguration
{
    class StorageReader : IConfigDataProvider, IServerConfigObserver
    {
        /// <summary>
        /// Backup source used only during activation: it supplies the config, the video wall layout
        /// and the plan images that are copied into the store.
        /// </summary>
        private readonly IVideowallConfigStore _configProvider;
        /// <summary>
        /// Tracks per-server connection times. It is updated when a server checks in, has an entry
        /// removed when a server is reset, and is cleared on activation.
        /// </summary>
        private readonly ServerConnectionTracker _serverInfo;
        private readonly VideowallLicenseGuard _licenceChecker;
        private readonly ConfigurationStore _sqlConnectionFactory;
        /// <summary>
        /// Given each saved config by UpdateCommonConfig, through a launched task that does not
        /// block the save.
        /// </summary>
        private readonly IConfigValidator _writer;
        /// <summary>
        /// Settings read on each use for the junior-admin, monitoring and video wall switches.
        /// </summary>
        private readonly AppEnvironment.AppSettings _serverConfigProvider;
        /// <summary>
        /// Serialized copy of the last config this instance loaded or saved. GetConfigBytes returns
        /// it unchanged once set, and GetConfigForAuth deserializes it to build per-user copies.
        /// RemoveServer resets it to null on its inactive-storage path.
        /// </summary>
        private byte[] _xmlCommonConfig;

        /// <summary>
        /// Guards changes to the storage status in ClearAllServers and RemoveServer, and the
        /// fallback to NonActive when an activation fails.
        /// </summary>
        private readonly object _activateStorageLocker = new object();
        /// <summary>
        /// Serializes config saves. SetAuthInfo holds it while calling UpdateCommonConfig, which
        /// takes it again; C# locks are reentrant, so the same thread does not block itself.
        /// </summary>
        private readonly object _saveConfigLocker = new object();

        private readonly AccessRules.Logger _logMember = StorageLoggers.MainLogger();

        /// <summary>
        /// Latest remote-client report per reporting server id. The dictionary itself is the lock
        /// object in both places that touch it.
        /// </summary>
        private readonly Dictionary<Guid, ServerRemoteClientsInfo> _remoteClientsInfos =
            new Dictionary<Guid, ServerRemoteClientsInfo>();

        public StorageReader(ServerConnectionTracker serverInfo, IVideowallConfigStore configProvider, 
            VideowallLicenseGuard licenceChecker, ConfigurationStore sqlConnectionFactory, IConfigValidator writer, AppEnvironment.AppSettings serverConfigProvider)
        {
            // Fields are assigned before the three calls below, because each of them reads the
            // store or the settings through these fields.
            _serverInfo = serverInfo;
            _sqlConnectionFactory = sqlConnectionFactory;
            _serverConfigProvider = serverConfigProvider;
            _writer = writer;
            _licenceChecker = licenceChecker;
            _configProvider = configProvider;
            // Task ids are fixed first so that any save made here happens before
            // MonitorConfiguredServers loads its own copy of the config. Each of the three calls
            // catches its own exceptions, so a missing or broken store does not stop construction.
            InitChannelsScheduledTaskIds();
            MonitorConfiguredServers(serverConfigProvider);
            TryLogCurrentStorageStatus();
        }

        /// <summary>
        /// Best-effort startup log: it records the active flag and, when storage is active, the
        /// config's name, revision, channel count and server count. Any error, including inactive
        /// or corrupted storage, is swallowed and logged as a single info line.
        /// </summary>
        private void TryLogCurrentStorageStatus()
        {
            try
            {
                var status = GetStorageStatus();
                _logMember.Info($"current status.{nameof(status.IsActive)} = {status.IsActive}");
                if (status.IsActive)
                {
                    var config = GetCommonConfig();
                    string configData = $"Starting Config EXK: {config.Name}, revId = {config.RevId}, channelsCount = {config.ChannelsConfig.SecChannelsCount}," +
                    $" serversCount = {config.ServersCount}";
                    _logMember.Info(configData);
                }
            }
            catch (Exception e)
            {
                _logMember.Info("Could not consider starting information about the current status");
            }
        }

        /// <summary>
        /// GetCommonConfig runs first as a gate, so inactive or corrupted storage is reported
        /// before the license check.
        /// </summary>
        public VideowallConfig GetVideowallConfig()
        {
            GetCommonConfig();
            if (!_licenceChecker.IsVideowallAllowed())
            {
                throw new ConfigStorageException("StorageReader: An incorrect video wall license has been detected.");
            }

            var videowallConfig = _sqlConnectionFactory.GetVideowallConfig();
            // When no video wall record exists, an empty one is built with DateTime.MinValue and
            // the default grid type, then saved. Later reads then find a stored record instead of
            // creating a new one each time.
            if (videowallConfig == null)
            {
                videowallConfig = new VideowallConfig(new Dictionary<int, Guid>(), DateTime.MinValue, default(VideowallGridTypes));
                //Запускаем сохранение конфигурации видеостен, чтобы создать запись для существующих видеостен в таблице сервера конфигурации.
                _sqlConnectionFactory.SaveVideowallConfig(videowallConfig);
            }
            return videowallConfig;
        }

        public TimedServersConnectionsInfo GetServersConnections()
        {
            // Called only for its checks; its result is discarded and the data comes from the
            // connection tracker.
            GetCommonConfig();
            return _serverInfo.GetConnectionsInfo();
        }

        public CommonConfig GetCommonConfig()
        {
            // IsActive queries the store on each call, so a status change made elsewhere is seen
            // at once.
            if (!IsActive)
            {
                throw new ConfigStorageInactiveException("StorageReader: storage in inactive status on the repository.");
            }
            try
            {
                // Any exception from the load, whatever its type, is logged and rethrown as
                // ConfigStorageCorruptedException, so callers only need to handle the two storage
                // exception types.
                return _sqlConnectionFactory.GetCommonConfig();
            }
            catch (Exception e)
            {
                AppEnvironment.ErrorLog.LogToFileAndEventLogIfFirstOccurs(e, $"EXK: CheckstatusAndReturnConfig.Failed to count the config." +
                    $"We generate ConfigStorageCorruptedException");
                throw new ConfigStorageCorruptedException("StorageReader: Storage in the damaged state on the repository.");
            }
        }

        public byte[] GetConfigBytes()
        {
            if (!IsActive)
            {
                throw new ConfigStorageInactiveException("StorageReader: storage in inactive status on the repository.");
            }
            // The cache is checked only after the active check, so an inactive store still throws
            // even when bytes are cached.
            if (_xmlCommonConfig != null)
            {
                return _xmlCommonConfig;
            }
            CommonConfig config;
            try
            {
                config = _sqlConnectionFactory.GetCommonConfig();
            }
            catch (Exception e)
            {
                AppEnvironment.ErrorLog.LogToFileAndEventLogIfFirstOccurs(e, $"EXK: CheckstatusAndReturnConfig.Failed to count the config." +
                    $"We generate ConfigStorageCorruptedException");
                throw new ConfigStorageCorruptedException("StorageReader: Storage in the damaged state on the repository.");
            }

            // On a cache miss the freshly loaded config is serialized and kept for later calls.
            _xmlCommonConfig = AppEnvironment.ConfigSerializer.Serialize(config);
            return _xmlCommonConfig;
        }

        /// <summary>
        /// Decides how much of the config a caller sees. When junior admins are disabled, any super
        /// user or authorized user gets the full config. Otherwise a superuser name and password
        /// match, or membership in an admin group, gives the full config. Any other authorized user
        /// gets a restricted copy, and unknown credentials throw ServerNotAuthentificatedException.
        /// </summary>
        public CommonConfig GetConfigForAuth(AuthInfo authInfo)
        {
            if (!IsActive)
            {
                throw new ConfigStorageInactiveException("StorageReader: storage in inactive status on the repository.");
            }
            CommonConfig commonConfig;
            try
            {
                commonConfig = _sqlConnectionFactory.GetCommonConfig();
            }
            catch (Exception e)
            {
                AppEnvironment.ErrorLog.LogToFileAndEventLogIfFirstOccurs(e, $"EXK: CheckstatusAndReturnConfig.Failed to count the config." +
                    $"We generate ConfigStorageCorruptedException");
                throw new ConfigStorageCorruptedException("StorageReader: Storage in the damaged state on the repository.");
            }

            // When junior admins are disabled, every authenticated caller gets the full config.
            if (_serverConfigProvider.GetConfig().IsJuniorAdminDisabled)
            {
                if (!commonConfig.CheckSuperUser(authInfo) && commonConfig.GetAuthorizedUser(authInfo) == null)
                {
                    throw new ServerNotAuthentificatedException("Authorization error.cutconfigforusergroup.");
                }
                return commonConfig;
            }

            // Если система конфигурации подключилась и проверяет этот сервер при помощи данных суперадмина - то нужно вернуть всю конфигурацию.
            if (commonConfig.SuperUser == authInfo.UserName && commonConfig.SuperPass.Equals(authInfo.Password, StringComparison.Ordinal))
            {
                return commonConfig;
            }
            
            // Если не вошли под супер-админом
            var user = commonConfig.GetAuthorizedUser(authInfo);
            if (user == null)
            {
                throw new ServerNotAuthentificatedException("Authorization error.cutconfigforusergroup.");
            }
            if (user.Group.IsAdmin)
            {
                return commonConfig;
            }

            // The cache is filled here when empty, so the restricted copy below is built from a
            // current serialization.
            if (_xmlCommonConfig == null)
            {
                _xmlCommonConfig = AppEnvironment.ConfigSerializer.Serialize(GetCommonConfig());
            }
            // Deserializing the cached bytes gives a separate object for ApplyUserRestrictions to
            // work on, rather than the instance loaded above.
            return CommonConfigExtensions.ApplyUserRestrictions(AppEnvironment.ConfigSerializer.Deserialize(_xmlCommonConfig), user);
        }

        public StorageStatus GetStorageStatus()
        {
            // No active check here. The store may return null, which IsActive treats as inactive.
            return _sqlConnectionFactory.GetStorageStatus();
        }

        public byte[] GetServerSnapshot(Guid planId)
        {
            // Gate only: inactive or corrupted storage throws before the plan file is read.
            GetCommonConfig();
            return _sqlConnectionFactory.LoadFileBytesById(planId);
        }

        public List<Guid> FilterServerIds(List<Guid> planIds)
        {
            GetCommonConfig();
            // The list of missing file ids comes from the store; the config load only serves as
            // the gate.
            return _sqlConnectionFactory.GetMissingFileIds(planIds);
        }

        public CommonConfigInfo GetCommonConfigInfo()
        {
            var commonConfig = GetCommonConfig();
            // After one save, PrevRevId holds the revision the saving client had loaded and RevId
            // holds the newly generated one.
            return new CommonConfigInfo(commonConfig.RevId, commonConfig.PrevRevId, commonConfig.TimeStamp);
        }

        public bool IsActive
        {
            // A null status counts as inactive, because null == true is false.
            get { return GetStorageStatus()?.IsActive==true; }
        }

        public ServerAttachmentStatus GetServerAttachmentStatus(Guid serverId)
        {
            // The lookup goes through GetCommonConfig, so inactive storage throws instead of
            // returning NotFound.
            if (DoHasIdInCurrentConfig(serverId))
            {                
                // Only a server found in the config has its contact time recorded, in UTC.
                _serverInfo.SetLastConnection(serverId, DateTime.UtcNow);
                return ServerAttachmentStatus.Attached;
            }

            return ServerAttachmentStatus.NotFound;
        }

        public DateTimeLabel GetDateTimeLabel()
        {
            return new DateTimeLabel(DateTime.UtcNow);
        }

        public SystemRemoteClientsInfo GetRemoteClientsInfo()
        {
            lock (_remoteClientsInfos)
            {
                // Returns a new list taken under the lock, so later RecordInfo calls do not change
                // what the caller enumerates.
                return new SystemRemoteClientsInfo(
                    _remoteClientsInfos.Select(serverRemoteClientsInfo => serverRemoteClientsInfo.Value).ToList());                
            }
        }

        /// <summary>
        /// Removes a server and everything that refers to it. The first GetCommonConfig is outside
        /// the try, so inactive or corrupted storage reaches the caller directly. Failures inside
        /// the try are logged, and CheckStatusForReadWrite then either throws a storage exception
        /// or returns, in which case the method ends without an error.
        /// </summary>
        public void ResetServer(Guid serverId)
        {
            var config = GetCommonConfig();
            try
            {
                // This loads the config a second time. An unknown id ends the method with nothing
                // changed and nothing saved.
                if (!DoHasIdInCurrentConfig(serverId))
                {
                    return;
                }
                _logMember.Info($"We delete the server: {serverId}");
                config.RemoveServer(config.Servers.First(secServer => secServer.Id == serverId));
                
                MonitoringInfo monitoringInfo = config.MonitoringInfo;
                // The null-conditional handles a config with no monitoring info; the id is removed
                // only if it is listed.
                if (monitoringInfo?.ServerForMonitoring.Contains(serverId) == true)
                {
                    monitoringInfo.ServerForMonitoring.Remove(serverId);
                }

                CommonConfigExtensions.RemoveServerReferences(config, serverId);
                UpdateCommonConfig(config);

                // The connection record is dropped only after the save succeeds, so a failed save
                // leaves the tracker unchanged.
                _serverInfo.RemoveConnection(serverId);

                _logMember.Info($"Removed server: {serverId}");
            }
            catch (Exception e)
            {
                AppEnvironment.ErrorLog.LogToFileAndEventLogIfFirstOccurs(e, "Error when working with configuration");
                CheckStatusForReadWrite();
            }
        }

        /// <summary>
        /// Writes the given value into the matching server's Ip and saves once, then stops at the
        /// first match. An unknown id saves nothing and raises no error.
        /// </summary>
        public void SetServerName(Guid serverId, string ip)
        {
            var config = GetCommonConfig();
            try
            {
                foreach (var server in config.Servers)
                {
                    if (server.Id != serverId) continue;
                    _logMember.Info($"IP server shift: {serverId}, Ip: {ip}");
                    server.ServerNetworkInfo.Ip = ip;
                    UpdateCommonConfig(config);
                    break;
                }                
            }
            catch (Exception e)
            {
                AppEnvironment.ErrorLog.LogToFileAndEventLogIfFirstOccurs(e, "Error when working with configuration");
                CheckStatusForReadWrite();
            }
        }

        /// <summary>
        /// Stores the given value as the server's TimeZoneId. An unknown id returns without saving.
        /// </summary>
        public void SetServerAddress(Guid serverId, string timezoneName)
        {
            var config = GetCommonConfig();
            try
            {
                SecServer server = config.GetServer(serverId);
                if (server == null)
                {
                    return;
                }
                
                _logMember.Info($"SHOWER SHOWER SERVICE: {serverId}, Timezone: {timezoneName}");
                server.TimeZoneId = timezoneName;
                UpdateCommonConfig(config);
            }
            catch (Exception e)
            {
                AppEnvironment.ErrorLog.LogToFileAndEventLogIfFirstOccurs(e,"Error when working with configuration. {BE588BC5-C644-4A3F-8409-23FD5375722D}");
                CheckStatusForReadWrite();
            }
        }

        /// <summary>
        /// Updates a server's port pair only when it changed, to avoid a save on each report.
        /// </summary>
        public void UpdateServerStatus(Guid serverId, AppEnvironment.IServerPorts ports)
        {
            var config = GetCommonConfig();
            try
            {
                var server = config.Servers.FirstOrDefault(gotServer => gotServer.Id == serverId);
                if (server == null)
                {
                    return;
                }
                // The static Equals compares the boxed values. For example, stored 80/443 with
                // reported 80/443 returns here, while a report of 8080/443 rewrites both ports and
                // saves.
                if (Equals(server.ServerNetworkInfo.Port, ports.GetPort()) && Equals(server.ServerNetworkInfo.SslPort, ports.GetSslPort()))
                {
                    return;
                }
                _logMember.Info($"Changing server network settings: {serverId}, " +
                          $"http port: {ports.GetPort()}, " +
                          $"HTTPS port: {ports.GetSslPort()}");
                server.ServerNetworkInfo.Port = ports.GetPort();
                server.ServerNetworkInfo.SslPort = ports.GetSslPort();
                UpdateCommonConfig(config);
            }
            catch (Exception e)
            {
                AppEnvironment.ErrorLog.LogToFileAndEventLogIfFirstOccurs(e, "Error when working with configuration");
                CheckStatusForReadWrite();
            }                        
        }

        /// <summary>
        /// Replaces the server's whole network info, but only when it differs by Equals from the
        /// stored one; an unchanged report causes no save and no new revision.
        /// </summary>
        public void SetServerNetwork(Guid serverId, ServerNetworkInfo info)
        {
            var config = GetCommonConfig();
            try
            {
                var server = config.Servers.FirstOrDefault(gotServer => gotServer.Id == serverId);
                if (server == null)
                {
                    return;
                }
                if (server.ServerNetworkInfo.Equals(info))
                {
                    return;
                }
                _logMember.Info($"Changing server network settings: {serverId}, IP address: {info.Ip}, " +
                          $"http port: {info.Port}, " +
                          $"HTTPS port: {info.SslPort}" +                          
                          $"external IP address: {info.ExternalIp}, " +
                          $"external http port: {info.ExternalPort}, " +
                          $"external HTTPS port: {info.ExternalSslPort}");
                server.ServerNetworkInfo = info;
                UpdateCommonConfig(config);
            }
            catch (Exception e)
            {
                AppEnvironment.ErrorLog.LogToFileAndEventLogIfFirstOccurs(e, "Error when Working with Configuration.Failed to save the address (a) of the server");
                CheckStatusForReadWrite();
            }
        }

        public void SetServerPlatform(Guid serverId, PlatformInformation platformInformation)
        {
            var config = GetCommonConfig();
            try
            {
                var server = config.GetServer(serverId);
                if (server == null)
                {
                    return;
                }

                // The static Equals also handles a null on either side, so a first platform report
                // replaces a null value and triggers a save.
                if (Equals(server.PlatformInformation, platformInformation))
                {
                    return;
                }

                server.PlatformInformation = platformInformation;
                UpdateCommonConfig(config);
            }
            catch (Exception e)
            {
                AppEnvironment.ErrorLog.LogToFileAndEventLogIfFirstOccurs(e, "Error on save platform information");
                CheckStatusForReadWrite();
            }
        }

        /// <summary>
        /// Saves a config with a revision check. The caller's RevId must match the stored one. For
        /// example, clients A and B both load revision R1; A saves, which stores a new revision R2;
        /// B then still carries R1 and gets ConfigChangedByAnotherClient. The passed object is
        /// changed in place, so after a save it carries the new revision and can be saved again.
        /// Validation is launched after the lock is released.
        /// </summary>
        public void UpdateCommonConfig(CommonConfig config)
        {
            // Integrity fixing runs before the lock, on the caller's object only, so it does not
            // hold up other savers.
            config.CheckConfigIntegrityAndFixIfCan();
            lock (_saveConfigLocker)
            {
                // Loaded inside the lock, so no other save can change the stored revision between
                // this read and the write below.
                CommonConfig oldConfig = this.GetCommonConfig();
                _logMember.Info(
                    $"A new config has come to save: {config.Name}, revId = {config.RevId}, channelsCount = {config.ChannelsConfig.SecChannelsCount}," +
                    $" serversCount = {config.ServersCount}.Old config: {oldConfig.Name}, revId = {oldConfig.RevId}, channelsCount = {oldConfig.ChannelsConfig.SecChannelsCount}," +
                    $" serversCount = {oldConfig.ServersCount}");
                if (config.RevId != oldConfig.RevId)
                {
                    throw new ConfigStorageConfigurationSaveException(LocalizationResources.ResourceMessages.StorageMessages.ConfigChangedByAnotherClient());
                }
                // In demo mode any access difference between the new and stored config blocks the
                // save.
                if (AppEnvironment.ArchiveAccessPolicy.IsDemoMode() && CommonConfigExtensions.HasAccessDifferences(config, oldConfig))
                {
                    throw new ConfigStorageDemoSaveException(LocalizationResources.ResourceMessages.StorageMessages.DemoModeIdentifiersChangeForbidden());
                }
                CommonConfigExtensions.RepairConfig(config, false);
                config.CheckChannelBindingsInConfig();

                // The revision chain is advanced: the revision the caller loaded becomes
                // PrevRevId, and a new id and UTC timestamp are stamped.
                config.PrevRevId = config.RevId;
                config.RevId = Guid.NewGuid();
                config.TimeStamp = DateTime.UtcNow;

                // The cache is replaced with the config being saved, so GetConfigBytes returns the
                // new revision without another load.
                _xmlCommonConfig = AppEnvironment.ConfigSerializer.Serialize(config);
                _sqlConnectionFactory.SaveCommonConfig(config);
            }
            // Runs the validator in a launched task with its own error message. Errors there do
            // not reach the caller, who has already had the save succeed.
            TaskLauncher.LaunchTask(() => _writer.ValidateConfigAsync(config), "Exception during task execution");
        }

        public void UpdateServerData(byte[] stream, Guid id)
        {
            _logMember.Info($"The preservation of the plan is initiated: {id}");
            // Gate only, so a plan image is stored only while storage is active. The activation
            // path relies on this after it has set the status to Active.
            GetCommonConfig();
            _sqlConnectionFactory.KeepPlanFile(id.ToString(), stream);
        }

        public void UpdateVideowallConfig(VideowallConfig videowallConfig)
        {
            // A null config is ignored silently, with nothing logged.
            if (videowallConfig == null)
            {
                return;
            }
            _logMember.Info($"It is initiated to save the configuration of video walls: {videowallConfig.VideowallGridType}");
            // Same order as the read path: the storage check comes first, then the license check,
            // and only then the save.
            GetCommonConfig();
            if (!_licenceChecker.IsVideowallAllowed())
            {
                throw new ConfigStorageException("StorageWriter: An incorrect video wall license has been detected.");
            }

            _sqlConnectionFactory.SaveVideowallConfig(videowallConfig);
        }

        public void SetServerLabel(string json, Guid collectedDataServerId)
        {
            // The JSON is turned into a report object; a null result, which the null check below
            // handles, drops the report without error.
            var info = AppEnvironment.RemoteClientLookup.BuildObject<ServerRemoteClientsInfo>(json);
            if (info == null)
            {
                return;
            }

            RecordInfo(collectedDataServerId, info);
        }

        /// <summary>
        /// Insert or replace: the latest report from each server overwrites the previous one.
        /// </summary>
        private void RecordInfo(Guid collectedDataServerId, ServerRemoteClientsInfo info)
        {
            lock (_remoteClientsInfos)
            {
                if (!_remoteClientsInfos.ContainsKey(collectedDataServerId))
                {
                    _remoteClientsInfos.Add(collectedDataServerId, info);
                    return;
                }
                _remoteClientsInfos[collectedDataServerId] = info;
            }
        }

        /// <summary>
        /// Changes a user's password only if the supplied old password hashes to the stored hash.
        /// The whole load-check-save runs under the save lock, so the config loaded here still has
        /// the current revision when UpdateCommonConfig checks it.
        /// </summary>
        public void SetAuthInfo(AuthInfo authInfo, string newPassword)
        {
            lock (_saveConfigLocker)
            {
                var commonConfig = this.GetCommonConfig();

                var user = commonConfig.GetUserByName(authInfo.UserName);

                if (user.PassHash != AccessRules.PasswordHasher.HashString(authInfo.Password))
                {
                    throw new ConfigStorageException("Invalid old password");
                }

                user.ApplyPassword(newPassword);
                
                UpdateCommonConfig(commonConfig);
            }
        }

        /// <summary>
        /// Stores a server's license parameters and refreshes the license state. The two stopwatch
        /// measurements log, at debug level, the wait for the lock and the time to load the config.
        /// </summary>
        public void ApplyLicenseParams(LicParams licParams, Guid serverId)
        {
            var timeStopWatch = Stopwatch.StartNew();

            lock (_saveConfigLocker)
            {
                timeStopWatch.Stop();
                long timeMs = timeStopWatch.ElapsedMilliseconds;
                _logMember.Debug($"SaveServerLicense, {nameof(_saveConfigLocker)}, time for lock: {timeMs} ms");

                timeStopWatch = Stopwatch.StartNew();

                var config = this.GetCommonConfig();
                
                timeStopWatch.Stop();
                timeMs = timeStopWatch.ElapsedMilliseconds;
                _logMember.Debug($"SaveServerLicense, GetDeepCopy for CommonConfig, time: {timeMs} ms");

                // Starts as true, so a serverId that matches no server still leads to a save with
                // a new RevId. Only a matching server whose parameters are unchanged skips the
                // save.
                var licParamsChanged = true;
                foreach (var server in config.Servers)
                {
                    if (server.Id != serverId) continue;
                    
                    licParamsChanged = IsLicenseParamsChanged(licParams, server.LicParams);
                    if (licParamsChanged)
                    {
                        server.LicParams = licParams;
                    }
                }

                // The license state is refreshed from the config whether or not anything changed,
                // before the early return.
                _licenceChecker.UpdateLicenseState(config);
                if (!licParamsChanged)
                {
                    _logMember.Info($"server {serverId}, license params not changed. return;");
                    return;
                }

                try
                {
                    // This save does not go through UpdateCommonConfig. It has no revision check,
                    // no repair, no PrevRevId or timestamp update and no validation; only RevId is
                    // replaced.
                    config.RevId = Guid.NewGuid();
                    _xmlCommonConfig = AppEnvironment.ConfigSerializer.Serialize(config);
                    _sqlConnectionFactory.SaveCommonConfig(config);
                }
                catch (Exception e)
                {
                    AppEnvironment.ErrorLog.LogToFileAndEventLogIfFirstOccurs(e, "Error when working with configuration");
                    CheckStatusForReadWrite();
                }
            }
        }

        /// <summary>
        /// Used after a failed write. It throws when storage is inactive; otherwise it asks the
        /// store to reload the common config from file, turning a reload failure into a
        /// corrupted-storage exception. If the reload succeeds it returns normally, and most
        /// callers then end without rethrowing.
        /// </summary>
        private void CheckStatusForReadWrite()
        {
            if (!IsActive)
            {
                throw new ConfigStorageInactiveException("StorageReader: storage in inactive status on the repository.");
            }
            try
            {
                _sqlConnectionFactory.ReloadCommonConfigFromFile();
            }
            catch (Exception e)
            {
                AppEnvironment.ErrorLog.LogToFileAndEventLogIfFirstOccurs(e, $"EXK: CheckstatusAndReturnConfig.Failed to count the config." +
                    $"We generate ConfigStorageCorruptedException");
                throw new ConfigStorageCorruptedException("StorageReader: Storage in the damaged state on the repository.");
            }  
        }

        /// <summary>
        /// Проверяем сохранённые конфигурации и запускаем операцию подготовки каналов к сохранению дат запусков запланированных задач.
        /// </summary>
        private void InitChannelsScheduledTaskIds()
        {
            try
            {
                // Skipped entirely when storage is inactive; nothing is written then.
                if (IsActive)
                {
                    var configuration = GetCommonConfig();
                    var channels = configuration.ChannelsConfig.SecChannels;
                    var needSave = false;
                    foreach (var channel in channels)
                    {
                        foreach (var task in channel.SheduledTasksList)
                        {
                            // A task with an empty Guid gets a unique id. The change is logged to
                            // a per-channel log named "Schedule_" plus the channel name.
                            if (task.Id == Guid.Empty)
                            {
                                needSave = true;
                                var logMemberName = "Schedule_" + channel.Name;
                                task.SetUniqId();
                                AppEnvironment.ErrorLog.CreateNewLogMember(logMemberName).Info($"Exhibit a unique ID in the problem {task.TaskName} (id = {task.Id})");
                            }
                        }
                    }

                    // At most one save, covering all tasks fixed in this pass, and only when at
                    // least one id was assigned.
                    if (needSave)
                    {
                        UpdateCommonConfig(configuration);
                    }
                }

            }
            catch (Exception exception)
            {
                // Errors are logged and swallowed so that construction can continue.
                StorageLoggers.ExceptionInfo(exception, $"Could not update the ID in scheduled tasks");
            }
        }

        /// <summary>
        /// Runs at startup. It exits when storage is inactive, when monitoring is disabled in the
        /// settings, or when it is disabled in the config. Otherwise a background task removes from
        /// ServerForMonitoring every id returned by GetMonitorServersToAdd and saves, if there are
        /// any. The catch covers only the checks and the load here; the Task.Run body runs after
        /// this method returns.
        /// </summary>
        private void MonitorConfiguredServers(AppEnvironment.AppSettings configProvider)
        {
            try
            {
                if (!IsActive)
                {
                    return;
                }

                if (configProvider.GetConfig().IsMonitoringDisabled)
                {
                    return;
                }

                var commonConfig = this.GetCommonConfig();
                if (!commonConfig.MonitoringInfo.MonitoringIsEnabled)
                {
                    return;
                }

                Task.Run(() =>
                {
                    var serversToMonitoring = MonitoringServerExtensions.GetMonitorServersToAdd(commonConfig);
                    if (serversToMonitoring == null || serversToMonitoring.Count == 0)
                    {
                        return;
                    }

                    foreach (var serverId in serversToMonitoring)
                    {
                        commonConfig.MonitoringInfo.ServerForMonitoring.Remove(serverId);
                    }

                    UpdateCommonConfig(commonConfig);
                });
            }
            catch (Exception )
            {
                // ignored
            }
        }

        /// <summary>
        /// Both null gives false, and a missing current value with a new one gives true. When a
        /// current value exists, the comparison is left to it, including the case where the new
        /// value is null.
        /// </summary>
        private bool IsLicenseParamsChanged(LicParams licParams, LicParams currLicParams)
        {
            if (currLicParams == null && licParams == null)
            {
                return false;
            }

            if (currLicParams == null)
            {
                return true;
            }

            return currLicParams.IsLicenseParamsChanged(licParams);
        }

        /// <summary>
        /// Merges an attached config into the stored one for a user. A junior admin is rejected if
        /// any attached server id already exists. The merge steps run in a fixed order on the
        /// freshly loaded config. A merge failure is logged, the status is checked, and the
        /// original error is rethrown, unlike the other writers. The save then goes through
        /// UpdateCommonConfig with that same loaded config.
        /// </summary>
        public void UpdateUserConfig(CommonConfig attachConfig, User user)
        {
            if (attachConfig == null)
            {
                throw new ConfigStorageException("Zero config is served in attachsystemandsaveconfig on the repository.");
            }

            var oldConfig = GetCommonConfig();
            var generalGroupsExists = attachConfig.Servers.Any(attachableServer => oldConfig.HasServer(attachableServer.Id));
            // The non-short-circuit & evaluates both sides. The server overlap alone is not an
            // error for other groups.
            if (generalGroupsExists & user.Group.IsJuniorAdmin)
            {
                throw new ConfigStorageServerAlreadyExistsException($"{this}: this server already exists in system.");
            }

            _logMember.Info($"Attach the config in the system, the number of servers: {attachConfig.ServersCount}.");
            try
            {
                ConfigMerger.MergeConfigs(oldConfig, attachConfig, user);
                ConfigMerger.MergePlans(oldConfig, attachConfig);
                ConfigMerger.MergeArchiveMarkCategories(oldConfig, attachConfig);
                ConfigMerger.MergePluginSettings(oldConfig, attachConfig);
                ConfigMerger.MergeSecMaps(oldConfig, attachConfig);
                ConfigMerger.MergeSecMapsSwitchers(oldConfig, attachConfig);
            }
            catch (Exception e)
            {
                AppEnvironment.ErrorLog.LogToFileAndEventLogIfFirstOccurs(e, "Error when working with configuration");
                CheckStatusForReadWrite();
                throw;
            }
            oldConfig.CheckChannelBindingsInConfig();
            // сохраняем конфигурацию.
            UpdateCommonConfig(oldConfig);
        }

        /// <summary>
        /// Marks storage NonActive under the activation lock, so later gated calls throw the
        /// inactive exception. The store is then cleared outside that lock.
        /// </summary>
        public void ClearAllServers()
        {
            lock (_activateStorageLocker)
            {
                _logMember.Info("Deactivable EHK.");
                _sqlConnectionFactory.KeepStorageStatus(StorageStatus.NonActive);
            }
            _sqlConnectionFactory.ClearAllStorage();
        }

        /// <summary>
        /// Activates storage from the backup. If storage is already active and the config contains
        /// this id, nothing changes. If the id is missing, or the stored config is corrupted, the
        /// config is rebuilt from the backup. If storage is inactive, it is marked Active and then
        /// rebuilt. Exceptions other than a corrupted-storage one go to the caller.
        /// </summary>
        public void RemoveServer(Guid guid)
        {
            lock (_activateStorageLocker)
            {
                var currentStatus = _sqlConnectionFactory.GetStorageStatus();
                _logMember.Info($"ActivateStorage. currentStatus.IsActive = {currentStatus?.IsActive == true}");
                if (currentStatus?.IsActive == true)
                {
                    try
                    {
                        var config = GetCommonConfig();
                        // Неактивный сервер при активации прописал себя поверх конфигурации и ждёт подтверждения о записи в базу от EXS. Хотя он должен быть уже в конфигурации. Проверяем наличие.
                        if (config.Servers.All(a => a.Id != guid))
                        {
                            _logMember.Info($"A request to activate the EXC, but there is no server in the repository " +
                                $"with such ID: {guid}.Create a new config based on single-member backup.");
                            ActivateStorageWithConfigFromFileBackup();
                        }
                        // This branch returns before the cache reset at the end, so only the
                        // inactive path clears the cached bytes.
                        return;
                    }
                    catch (ConfigStorageCorruptedException e)
                    {
                        AppEnvironment.ErrorLog.LogToFileAndEventLogIfFirstOccurs(e, "EXK: Error when receiving a configuration on an already active storage.");

                        ActivateStorageWithConfigFromFileBackup();
                        return;
                    }
                }
                else
                {
                    _logMember.Info("Activate the ECC.");
                    // Active must be set before the rebuild, because the plan saves it performs go
                    // through UpdateServerData, whose GetCommonConfig check throws while storage
                    // is inactive.
                    _sqlConnectionFactory.KeepStorageStatus(StorageStatus.Active);

                    ActivateStorageWithConfigFromFileBackup();
                }
            }
            // Clears the bytes cached during the rebuild, so the next GetConfigBytes serializes
            // from a fresh load.
            _xmlCommonConfig = null;
        }

        /// <summary>
        /// Replaces the stored config with the backup one, repaired with the true flag and given a
        /// new RevId. It then copies plan images and, unless disabled, the video wall layout, and
        /// clears connection records. Plan and video wall errors are handled inside their helpers.
        /// Any other failure sets the status back to NonActive and throws
        /// ConfigStorageCreationException with the cause.
        /// </summary>
        private void ActivateStorageWithConfigFromFileBackup()
        {
            try
            {
                lock (_saveConfigLocker)
                {
                    var config = _configProvider.GetConfig();
                    _logMember.Info($"Create a new EXK config: {config.Name}, channelsCount = {config.ChannelsConfig.SecChannelsCount}, serversCount = {config.ServersCount}");
                    CommonConfigExtensions.RepairConfig(config, true);
                    config.RevId = Guid.NewGuid();
                    _xmlCommonConfig = AppEnvironment.ConfigSerializer.Serialize(config);
                    _sqlConnectionFactory.SaveCommonConfig(config);
                    SavePlansFromBackup(config);
                    if (!(_serverConfigProvider.GetConfig().IsVideoWallDisabled))
                    {
                        SaveVideowallConfigFromBackup();
                    }

                    _serverInfo.ClearConnections();

                }

            }
            catch (Exception e)
            {
                AppEnvironment.ErrorLog.LogToFileAndEventLogIfFirstOccurs(e, "EXK: Error when creating a storage");
                // The activation lock is reentrant, so taking it here does not block when the call
                // comes from RemoveServer, which already holds it.
                lock (_activateStorageLocker)
                {
                    _sqlConnectionFactory.KeepStorageStatus(StorageStatus.NonActive);                    
                }
                throw new ConfigStorageCreationException("Could not create a storage configuration storage.", e);
            }

        }

        private void SaveVideowallConfigFromBackup()
        {
            // A null layout from the backup is skipped. Errors are never rethrown: they go to
            // debug level when the video wall is disabled and to exception info otherwise.
            try
            {
                VideowallConfig videowallConfig = _configProvider.GetVideowallConfig();
                if (videowallConfig != null)
                {
                    _sqlConnectionFactory.SaveVideowallConfig(videowallConfig);
                }
            }
            catch (Exception exception)
            {
                if (_serverConfigProvider.GetConfig().IsVideoWallDisabled)
                {
                    StorageLoggers.ServerLogger().Debug(exception + "Savevideowallconfigfrombackup.Error while maintaining video wall");
                }
                else
                {
                    StorageLoggers.ExceptionInfo(exception,
                        "Savevideowallconfigfrombackup.Error while maintaining video wall");
                }
            }
        }

        /// <summary>
        /// Copies each plan's image from the backup into the store. A null image counts as an error
        /// for that plan. Each plan's error is logged and the loop goes on, so one bad plan does
        /// not stop the others or the activation.
        /// </summary>
        private void SavePlansFromBackup(CommonConfig config)
        {
            List<Plan> plans = config.Plans;
            if (plans == null)
            {
                return;
            }

            foreach (var plan in plans)
            {
                try
                {
                    var imageData = _configProvider.GetServerSnapshot(plan.ImageId);
                    if (imageData == null)
                    {
                        throw new Exception("SavePlansfromBackup plan = null");
                    }

                    UpdateServerData(imageData, plan.ImageId);
                }
                catch (Exception exception)
                {
                    StorageLoggers.ExceptionInfo(exception, $"SaveplansFromBackup.Error while maintaining a plan: {plan.ImageId}");
                }
            }
        }

        /// <summary>
        /// Loads the config through the gated path, so inactive or corrupted storage throws. The
        /// cast avoids a copy when Servers is already an array.
        /// </summary>
        private bool DoHasIdInCurrentConfig(Guid id)
        {
            var commonConfig = this.GetCommonConfig();
            IList<SecServer> servers = commonConfig.Servers;
            return (servers as SecServer[] ?? servers.ToArray()).Any(secServer => secServer.Id == id);
        }
    }
}
