/*
 * Backs up the common configuration, plan images and the videowall configuration into a local
 * ConfigurationStore, and serves them back. A common config is saved synchronously after its
 * channel bindings are checked. A background task then opens a storage session through the host,
 * pulls each plan's image and the current videowall config from the server, and stores them as
 * well. Reads come straight from the store, except GetConfig, which passes the result through
 * ActivityLog.VideowallsToServices before returning it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Gardalor.ClientServer.Videowall;
using Gardalor.ConfigProviding;
using Gardalor.Config;
using AccessRules;
using AppEnvironment;

namespace AnalystConfiguration
{
	internal class ConfigBackupManager : IVideowallConfigStore, IAccessRule
    {
        private readonly ConfigurationStore _store;

        private readonly IAppServiceHost _host;

        private readonly Logger _logger = StorageLoggers.BackupLogger();

        public ConfigBackupManager(IAppServiceHost host)
        {
            _host = host;
            _store = new ConfigurationStore(StoragePaths2.DefaultPaths, StorageLoggers.BackupConfigLogger());
        }

        /// <summary>
        /// Every common config write goes through here, so the channel binding check runs before
        /// each save.
        /// </summary>
        private void StoreCommonConfig(CommonConfig config)
        {
	        CommonConfigExtension.CheckChannelBindingsInConfig(config);
            _store.SaveCommonConfig(config);
        }

        public void SaveServerData(string name, byte[] data)
        {
            _store.KeepPlanFile(name, data);
        }

        public void SaveVideowallConfig(VideowallConfig config)
        {
            _store.SaveVideowallConfig(config);
        }

        public byte[] GetServerSnapshot(Guid id)
        {
            return _store.LoadFileBytesById(id);
        }

        /// <summary>
        /// Reads through the store's file loader, unlike GetConfig, which uses GetCommonConfig and
        /// then post-processes the result.
        /// </summary>
        public CommonConfig GetCommonConfigCopy() => _store.GetCommonConfigFromFile();

        public VideowallConfig GetVideowallConfig() => _store.GetVideowallConfig();

        public CommonConfig GetConfig()
        {
            var config = _store.GetCommonConfig();
            ActivityLog.VideowallsToServices(config);
            return config;
        }

        public void SaveCommonConfig(CommonConfig config)
        {
            _logger.Info($"Keep new backup: {config.Name}, revId = {config.RevId}, channelsCount = {config.ChannelsConfig.SecChannelsCount}," +
                         $" serversCount = {config.ServersCount}.");
            StoreCommonConfig(config);
            // SaveCommonConfig returns as soon as the local save is done, without waiting. Any
            // exception from opening the session or from the backup is caught and logged here, so
            // none escapes the task.
            Task.Run(() =>
            {
                try
                {
                    var client = _host.StorageConnector().CreateStorageSession();
                    BackupPlansAndVideowall(client, config);
                }
                catch (Exception ex)
                {
                    StorageLoggers.LogError(ex, "Error trying to update plans and video walls in backup");
                }
            });
        }

        private void BackupPlansAndVideowall(IServerConfigClient client, CommonConfig config)
        {
            var plans = config.Plans;
            if (plans == null)
            {
                return;
            }
            foreach (var plan in plans)
            {
                // Plans missing either id are skipped. Each image is saved under the ImageId's
                // string form. A ConfigStorageException on one plan is logged and the loop goes
                // on; any other exception ends the loop and reaches the task's handler.
                if (plan.ImageId == Guid.Empty || plan.Id == Guid.Empty)
                {
                    continue;
                }
                try
                {
                    var imageData = client.GetServerSnapshot(plan.ImageId);
                    if (imageData != null)
                    {
                        SaveServerData(plan.ImageId.ToString(), imageData);
                    }
                }
                catch (ConfigStorageException ex)
                {
                    StorageLoggers.LogError(ex, $"Error while saving the plan while saving the config: {plan.ImageId}.");
                }
            }
            // If any server's license disables the videowall, the videowall backup is skipped,
            // while the plan images saved above are kept.
            if (config.Servers.Any(x => x.LicParams != null && x.LicParams.IsVideoWallDisabled))
            {
                return;
            }
            try
            {
                var videowallConfig = client.GetVideowallConfig();
                SaveVideowallConfig(videowallConfig);
            }
            catch (ConfigStorageException ex)
            {
                StorageLoggers.LogError(ex, "Error trying to make a backup video wall.");
            }
        }
    }
}
