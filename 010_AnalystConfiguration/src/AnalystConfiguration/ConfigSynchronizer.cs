/*
 * Keeps this server's cached single-server config in step with the shared storage by polling it in
 * a loop. RunSynchronizationLoop runs SynchronizeOnce on a long-running task, logs any exception
 * that escapes, and waits delayMs before the next pass. Each pass is skipped while the server is
 * starting or shutting down. Otherwise it checks that the server is still attached, reloads the
 * config when the stored revision differs from the cached one, and then checks whether the storage
 * location should move. The cached config persists between passes and is read lazily on first use.
 * ConfigChanged and ServerDetached report the outcomes to subscribers.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using AccessRules;
using AppEnvironment;
using ConfigStorage.StorageProviding;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Common;
using Gardalor.Config;
using Gardalor.ConfigProviding;

namespace AnalystConfiguration
{
    // Периодически синхронизирует конфиг с ECC
    internal class ConfigSynchronizer
    {
        /// <summary>
        /// Raised after the storage connection has been reset to StorageInfo.Empty because the
        /// storage no longer reports this server as attached.
        /// </summary>
        public event Action ServerDetached;
        /// <summary>
        /// Raised with the newly loaded config each time a revision change is picked up.
        /// </summary>
        public event Action<SingleServerConfig> ConfigChanged;

        private readonly Guid staticServerId;
        private readonly IStorageConnector storageLocationService;
        private readonly IServerStateNotifier serverController;
        private readonly ISingleServerConfigReader singleConfigReader;
        private readonly IVideowallConfigStore multiServerBackuper;
        private readonly IAuthConfigClient clientsConfigGetter;
        /// <summary>
        /// Stays null until the reader returns a config or UpdateCurrentConfig assigns one.
        /// </summary>
        private SingleServerConfig? singleConfigCached;
        /// <summary>
        /// If the reader returns null, the field stays null, so the next access calls the reader
        /// again.
        /// </summary>
        private SingleServerConfig? SingleConfigCached => singleConfigCached ??= singleConfigReader.TryGetSingleServerConfig();

        private readonly Logger logger = StorageLoggers.ServerLogger();

        public ConfigSynchronizer(IStorageConnector storageLocationService, Guid staticServerId, IServerStateNotifier singleServerController,
            ISingleServerConfigReader singleServerConfigReader, IVideowallConfigStore multiServerBackuper, IAuthConfigClient clientsConfigGetter)
        {
            // Every reference dependency is guarded here; staticServerId is a Guid value type and
            // needs no check.
            if (storageLocationService == null)
                throw new ArgumentNullException(nameof(storageLocationService));
            if (clientsConfigGetter == null)
                throw new ArgumentNullException(nameof(clientsConfigGetter));
            if (multiServerBackuper == null)
                throw new ArgumentNullException(nameof(multiServerBackuper));
            if (singleServerController == null)
                throw new ArgumentNullException(nameof(singleServerController));
            if (singleServerConfigReader == null)
                throw new ArgumentNullException(nameof(singleServerConfigReader));

            this.storageLocationService = storageLocationService;
            serverController = singleServerController;
            singleConfigReader = singleServerConfigReader;
            this.multiServerBackuper = multiServerBackuper;
            this.clientsConfigGetter = clientsConfigGetter;

            this.staticServerId = staticServerId;
        }

        /// <summary>
        /// Never returns on its own. Each pass runs on a fresh task created with LongRunning,
        /// because SynchronizeOnce makes synchronous storage calls. With the default delay of 5 *
        /// 1000 = 5000 ms, that much time passes between the end of one pass and the start of the
        /// next.
        /// </summary>
        public static async Task RunSynchronizationLoop(ConfigSynchronizer synchronizer, int delayMs = 5 * 1000)
        {
            while (true)
            {
                try
                {
                    // The task is constructed and then started explicitly. Awaiting it rethrows
                    // any exception from SynchronizeOnce, which the catch below logs so the loop
                    // keeps going.
                    var task = new Task(synchronizer.SynchronizeOnce, TaskCreationOptions.LongRunning);
                    task.Start();
                    await task.ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    StorageLoggers.LogException(e, $"Configuration synchronizer.Emergency error, continue to synchronize through {delayMs} ms {e}");
                }

                // The delay runs after both successful and failed passes, so a failing pass is
                // retried at the same interval.
                await Task.Delay(delayMs).ConfigureAwait(false);
            }
        }

        public void SynchronizeOnce()
        {
            // Passes during startup or shutdown return at once and do nothing until the next
            // interval.
            if (serverController.ServerState() == ServerStates.ShuttingDown ||
                serverController.ServerState() == ServerStates.Starting)
            {
                return;
            }

            try
            {
                // A detached server has its connection reset inside this call and does no further
                // work in this pass.
                if (IsServerDetachedFromStorage())
                    return;

                // The revision check runs before the location check, so the config is read from
                // the address in use at the start of the pass.
                UpdateServerFromStorageIfNeed();
                CheckStorageLocation();
            }
            catch (ConfigStorageException configException)
            {
                // Only a protocol error triggers the retry with a configuring user's credentials.
                // Every ConfigStorageException then marks the server ReadOnly; Ready is set again
                // by UpdateServerFromStorageIfNeed on a later successful read.
                if (SyncChecks.ClassifyException(configException) == ConfigStorageExceptionCode.ProtocolError)
                    TryModifyStorageLocationForFirstUserInConfig();

                serverController.NotifyAvailabilityChanged(AvailabilityStatus.ReadOnly);
                StorageLoggers.LogException(configException, "Could not check if you need to update the server config.");
            }
        }

        /// <summary>
        /// Compares the stored storage id with the id reported by the storage at the current
        /// location, and equal ids end the check. If the ids differ, or the comparison throws,
        /// control falls through to ModifyStorageLocationIfNeed. Its errors are logged here, so
        /// they never reach SynchronizeOnce.
        /// </summary>
        private void CheckStorageLocation()
        {
            try
            {
                var storageInfo = storageLocationService.GetStorageInfo();
                var storageLocation = storageInfo.StorageLocation;
                var authInfo = storageInfo.StorageAuthInfo;

                var networkProtocol = NetworkProtocolProvider.GetNetworkProtocol();
                var storageConfigUrls = new ServerUrls(storageLocation, networkProtocol);
                var configProvider = new ConfigProvider(storageConfigUrls, authInfo);
                var newStorageId = configProvider.GetStorageId();
                if (storageInfo.StorageId == newStorageId)
                    return;
            }
            catch (Exception ex)
            {
                StorageLoggers.LogException(ex, "Error checking is actual if the ECC address.");
            }

            try
            {
                ModifyStorageLocationIfNeed();
            }
            catch (Exception ex)
            {
                StorageLoggers.LogException(ex, "Error trying to update the EXC address.");
            }
        }

        /// <summary>
        /// Asks the current storage where the storage now lives. It reconnects only when three
        /// conditions hold: the address changed, the new address is not a historical storage, and
        /// the storage at the new address lists this server. The new StorageInfo takes its id from
        /// the provider at the old location.
        /// </summary>
        private void ModifyStorageLocationIfNeed()
        {
            var storageInfo = storageLocationService.GetStorageInfo();
            var storageAddress = storageInfo.StorageLocation;
            var networkProtocol = NetworkProtocolProvider.GetNetworkProtocol();

            var storageConfigUrls = new ServerUrls(storageAddress, networkProtocol);
            var authInfo = storageInfo.StorageAuthInfo;

            var configProvider = new ConfigProvider(storageConfigUrls, authInfo);

            var newState = configProvider.GetStorageLocation(withChecks: false);
            var storageAddressChanged = !newState.Equals(storageAddress);
            var isHistoricalStorage = PortAddressFormatter.IsHistoricalStorage(newState);
            if (storageAddressChanged && !isHistoricalStorage)
            {
                var newStorageId = configProvider.GetStorageId();
                var storageConfigUrlsForCheck = new ServerUrls(newState, networkProtocol);
                // Opens a session against the new address using the existing credentials. The move
                // is accepted only if that storage's common config contains staticServerId.
                bool isTheSameServerUnion = storageLocationService.CreateStorageSession(authInfo, storageConfigUrlsForCheck).GetCommonConfig().HasServer(staticServerId);
                if (isTheSameServerUnion)
                {
                    var newStorageInfo = new StorageInfo(authInfo, newState, newStorageId);
                    StorageLoggers.ServerLogger().Trace("ModifyStorageLocation from ModifyStorageLocationIfNeed: " + newStorageInfo.StorageLocation.HttpUrl);
                    storageLocationService.ConnectStorage(authInfo, newStorageInfo);
                }
            }
        }

        /// <summary>
        /// Called after a protocol error. It takes the credentials of the first user in the cached
        /// config whose group can configure, reads the common config with them, and reconnects at
        /// the same location and id using that config's superuser credentials. Nothing happens when
        /// no config is cached. First throws when no such user exists; that error, like any other,
        /// is logged and swallowed.
        /// </summary>
        private void TryModifyStorageLocationForFirstUserInConfig()
        {
            if (SingleConfigCached == null)
                return;

            try
            {
                var authInfo = SingleConfigCached.Config.Users.First(user => user.Group.CanConfigure).GetAuthInfo();
                var commonConfig = storageLocationService.CreateStorageSession(authInfo).GetCommonConfig();

                var storageInfo = storageLocationService.GetStorageInfo();
                var storageId = storageInfo.StorageId;
                var storageLocation = storageInfo.StorageLocation;
                var newStorageAuthInfo = AuthInfo.CreateFromStrings(commonConfig.SuperUser, commonConfig.SuperPass);

                var networkProtocol = NetworkProtocolProvider.GetNetworkProtocol();
                var storageConfigUrls = new ServerUrls(storageLocation, networkProtocol);
                // Unlike the session above, this one names the current location explicitly.
                bool isTheSameServerUnion = storageLocationService.CreateStorageSession(authInfo, storageConfigUrls).GetCommonConfig().HasServer(staticServerId);
                if (isTheSameServerUnion)
                {
                    var newStorageInfo = new StorageInfo(newStorageAuthInfo, storageLocation, storageId);
                    logger.Trace("ModifyStorageLocation from TryModifyStorageLocationForFirstUserInConfig: " + newStorageInfo.StorageUrl);
                    storageLocationService.ConnectStorage(authInfo, newStorageInfo);
                }
            }
            catch(Exception ex)
            {
                StorageLoggers.LogException(ex, "Configuration synchronizer.Error modifying repository with first user");
            }
        }

        /// <summary>
        /// Any status other than Attached counts as detached. The stored info is then replaced with
        /// StorageInfo.Empty, the current auth info is kept, and ServerDetached is raised.
        /// </summary>
        private bool IsServerDetachedFromStorage()
        {
            bool isServerDetachedFromStorage = storageLocationService.CreateStorageSession().GetServerAttachmentStatus(staticServerId) != ServerAttachmentStatus.Attached;
            if (isServerDetachedFromStorage == false)
            {
                return false;
            }

            var authInfo = storageLocationService.GetStorageInfo().StorageAuthInfo;
            StorageLoggers.ServerLogger().Trace("ModifyStorageLocation from IsServerDetachedFromStorage: " + StorageInfo.Empty.StorageUrl);
            storageLocationService.ConnectStorage(authInfo, StorageInfo.Empty);
            RaiseOnAnyChangesEvent();
            return true;
        }

        private void UpdateServerFromStorageIfNeed()
        {
            var storageCommonConfigInfo = storageLocationService.CreateStorageSession().GetCommonConfigInfo();
            // Ready is reported as soon as the common config info can be read, before the
            // revisions are compared.
            serverController.NotifyAvailabilityChanged(AvailabilityStatus.Ready);

            // The stored RevId is compared with the cached config, which may still be null; only a
            // mismatch reported by SyncChecks leads to a reload.
            bool isConfigRevNotChanged = !SyncChecks.IsRevisionMismatch(storageCommonConfigInfo.RevId, SingleConfigCached);
            if (isConfigRevNotChanged)
                return;

            UpdateCurrentConfig();
        }

        /// <summary>
        /// Reads the raw bytes once. One deserialized copy is saved as the common config backup,
        /// and the raw bytes also go to LoadAuthCertificate. The cache is replaced before
        /// CheckChannelBindingsInConfig and the event, so the next pass compares against the new
        /// revision.
        /// </summary>
        private void UpdateCurrentConfig()
        {
            byte[] clientConfig = storageLocationService.CreateStorageSession().GetConfigBytes();
            CommonConfig commonConfig = AppEnvironment.ConfigSerializer.Deserialize(clientConfig);
            // This is a second deserialization of the same bytes, separate from the commonConfig
            // object handed to SaveCommonConfig.
            var singleServerConfig = CommonConfigExtensions.ToSingleServerConfig(AppEnvironment.ConfigSerializer.Deserialize(clientConfig), staticServerId);

            multiServerBackuper.SaveCommonConfig(commonConfig);
            clientsConfigGetter.LoadAuthCertificate(clientConfig);

            logger.Trace(string.Format("SYNCRONIZER detected new singleServerConfig. secChannelsCount: {0}, ", singleServerConfig.Config.ChannelsConfig.SecChannels.Count()) +
                                      string.Format("revId: {0}", singleServerConfig.Config.RevId));

            singleConfigCached = singleServerConfig;

            singleConfigCached.Config.CheckChannelBindingsInConfig();
            RaiseOnConfigChangedEvent(singleServerConfig);
        }

        private void RaiseOnAnyChangesEvent()
        {
            // The null-conditional invoke makes raising with no subscribers a no-op.
            ServerDetached?.Invoke();
        }

        private void RaiseOnConfigChangedEvent(SingleServerConfig singleServerConfig)
        {
            ConfigChanged?.Invoke(singleServerConfig);
        }
    }
}
