/*
 * Stores and reads an analyst's configuration state. The common configuration, the video wall
 * configuration and the storage status each go through their own CycledFileKeeper. Plan files are
 * written and read directly as files in the plans directory, named by Guid. All locations come
 * from the StoragePaths2 given to the constructor. The read methods handle failure differently:
 * the common config getters log and throw ConfigStorageException, the video wall getter logs and
 * returns null, and the status getter falls back to StorageStatus.NonActive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.ClientServer.Videowall;
using Gardalor.ConfigProviding;
using Gardalor.Util;
using System.Threading.Tasks;


namespace AnalystConfiguration
{
    class ConfigurationStore
    {
        readonly CycledFileKeeper<CommonConfig> commonConfigKeeper;
        readonly CycledFileKeeper<VideowallConfig> videowallConfigKeeper;
        readonly CycledFileKeeper<StorageStatus> storageStatusCycledFileKeeper;
        readonly StoragePaths2 storageConfiguration;
        readonly AccessRules.Logger logger;

        public ConfigurationStore(StoragePaths2 storageConfiguration, AccessRules.Logger logger) {
            this.storageConfiguration = storageConfiguration;
            this.logger               = logger;

            // Only the common config path is built by joining the data directory with
            // GetConfigFilePath; the video wall and status paths are used exactly as StoragePaths2
            // returns them.
            commonConfigKeeper         = new CycledFileKeeper<CommonConfig>(Path.Combine(storageConfiguration.GetDataDirectory(), storageConfiguration.GetConfigFilePath()), logger, true, false);
            videowallConfigKeeper      = new CycledFileKeeper<VideowallConfig>(storageConfiguration.GetVideowallFilePath(), logger, true, false);
            storageStatusCycledFileKeeper = new CycledFileKeeper<StorageStatus>(storageConfiguration.GetStatusFilePath(), logger, true, false);
        }

        public CommonConfig GetCommonConfigFromFile()
        {
            CommonConfig config;
            // Unlike GetCommonConfig, this goes through TryGetDataFromFile; a failed read is
            // logged and becomes a ConfigStorageException rather than a null result.
            if (commonConfigKeeper.TryGetDataFromFile(out config))
                return config;

            string kError = "fail read config from file";
            logger.AddError(kError);
            throw new ConfigStorageException(kError);
        }

        public void ReloadCommonConfigFromFile()
        {
            try 
            { 
                commonConfigKeeper.UpdateCacheFromFile(); 
            }
            catch(Exception e)
            {
                string kError = "fail update cache from file";
                logger.AddException(e, kError);
                // The caught exception is kept as the inner exception, so callers see
                // ConfigStorageException for any failure of UpdateCacheFromFile without losing the
                // cause.
                throw new ConfigStorageException(kError, e);
            }
        }

        public CommonConfig GetCommonConfig()
        {
            CommonConfig cachedConfig;
            if (commonConfigKeeper.TryGetData(out cachedConfig))
                return cachedConfig;

            string kError = "fail get config";
            logger.AddError(kError);
            throw new ConfigStorageException(kError);
        }

        public byte[] LoadFileBytesById(Guid planId)
        {
            // Plan files have no extension and are named by the Guid's default string form, 36
            // characters with hyphens; KeepPlanFile must be given that same name for the file to
            // be found here.
            var planFilePath = Path.Combine(storageConfiguration.GetPlansDirectory(), planId.ToString());
            // A missing plan yields null rather than an exception, so callers have to check the
            // result.
            if (!AppEnvironment.FileSystem.FileExists(planFilePath))
                return null;

            return AppEnvironment.FileSystem.ReadAllBytes(planFilePath);
        }

        public StorageStatus GetStorageStatus()
        {
            StorageStatus result;
            // Any failure to get the status counts as StorageStatus.NonActive, and nothing is
            // logged in that case.
            return storageStatusCycledFileKeeper.TryGetData(out result) ? result : StorageStatus.NonActive;
        }

        public VideowallConfig GetVideowallConfig()
        {
            VideowallConfig result;
            bool success = videowallConfigKeeper.TryGetData(out result);
            if(!success)
            {
                logger.AddError("Error receiving video wall configuration");
                // Returns null instead of throwing, so callers must handle a missing video wall
                // configuration themselves.
                return null;
            }
            return result;
        }

        public  List<Guid> GetMissingFileIds(List<Guid> planGuids)
        {
            // Keeps input order and duplicates: for [a, b, a] where only b's plan file exists, the
            // result is [a, a]. Each Guid costs one FileExists check against the plans directory.
            return planGuids.Select(g => new { Guid = g, Path = Path.Combine(storageConfiguration.GetPlansDirectory(), g.ToString()) })
                            .Where(b => !AppEnvironment.FileSystem.FileExists(b.Path))
                            .Select(g => g.Guid)
                            .ToList();
        }

        public void SaveVideowallConfig(VideowallConfig videowallConfig)
        {
            logger.AddError($"Keep the configuration of video walls.VideoWallConfig.videowallGridType: {videowallConfig.VideowallGridType}.");
            // The bool from TrySaveData is discarded, so this method returns the same way whether
            // or not the save succeeded.
            videowallConfigKeeper.TrySaveData(videowallConfig);
        }

        public void KeepPlanFile(string fileName, byte[] fileContent)
        {
            logger.AddError($"Save the plan.name: {fileName}.");

            // fileName is joined to the plans directory as given; LoadFileBytesById and
            // GetMissingFileIds only find it if it is a Guid's string form.
            AppEnvironment.FileSystem.WriteAllBytes(Path.Combine(storageConfiguration.GetPlansDirectory(), fileName), fileContent);

        }

        public void SaveCommonConfig(CommonConfig commonConfig)
        {
            // The detailed log is built on a thread-pool task, so it runs alongside TrySaveData
            // instead of delaying the save; its exceptions are handled inside logCommonConfigFull.
            Task.Run(() => logCommonConfigFull(commonConfig));

            commonConfigKeeper.TrySaveData(commonConfig);
        }

        /// <summary>
        /// Builds one multi-line entry listing servers, channel bindings and users, and writes it
        /// through the logger in a single call. Any exception while building it goes to
        /// AppEnvironment.ErrorLog instead, so nothing escapes the background task.
        /// </summary>
        private void logCommonConfigFull(CommonConfig commonConfig)
        {
            try
            {
                if (commonConfig == null)
                    return;

                string log = "save full config at drive and cache: " + $"\n\trevId: {commonConfig.RevId}, id: {commonConfig.Id}, name: {commonConfig.Name}";
                log += "\nSERVERS:";
                foreach (var serverId in commonConfig.Servers)
                {
                    var server = commonConfig.GetServer(serverId.Id);
                    log += $"\n\tid: {serverId.Id}, port: {server.Port}, serverUrl: {server.GetServerUrl()}, name: {server.Name} " + 
                        $"isReplicationServer: {server.IsReplicationServer}, useFastReserving: {server.UseFastReservation}";
                }

                log += "\nCHANNEL_BINDINGS:";
                foreach (var binding in commonConfig.ChannelsBindings)
                {
                    var channel = commonConfig.ChannelsConfig.GetChannel(binding.Key);
                    var serverMain = commonConfig.GetServer(binding.Value.ServerId);
                    var serverRes = commonConfig.GetServer(binding.Value.ReservedServerId);
                    var serverRep = commonConfig.GetServer(binding.Value.ReplicationServerId);
                    var serverAn = commonConfig.GetServer(binding.Value.VideoAnalyticsServerId);

                    // A missing main server prints an empty name through the null-conditional
                    // access. The reserved, replication and analytics servers are appended only
                    // when GetServer finds them.
                    log += $"\n\tchannelId: {binding.Key}({channel.Name}), " +
                        $"serverId: {binding.Value.ServerId}({serverMain?.Name})";

                    if (serverRes != null)
                         log += $", reservedServerId: {binding.Value.ReservedServerId}({serverRes.Name})";

                    if (serverRep != null)
                        log += $", replicationServerId: {binding.Value.ReplicationServerId}({serverRep.Name})";

                    if (serverAn != null)
                        log += $", videoAnalyticsServerId: {binding.Value.VideoAnalyticsServerId}({serverAn.Name})";

                }

                log += "\nUSERS:";

                foreach (var user in commonConfig.Users)
                {
                    var canCofigure = user.Group.CanConfigure;

                    log += $"\n\tname: {user.Name}, canConfigure: {canCofigure}";
                }

                logger.AddError(log);
            }
            catch (Exception ex)
            {
                AppEnvironment.ErrorLog.AddException(ex, "Error trying to log in a multi-server configuration.");
            }

        }
        public void KeepStorageStatus(StorageStatus storageStatus)
        {
            logger.AddError($"Save the status of the repository.Isactive: {storageStatus.IsActive}");
            // As with the other saves, whether TrySaveData succeeded is not passed back to the
            // caller.
            storageStatusCycledFileKeeper.TrySaveData(storageStatus);
        }

        public void ClearAllStorage()
        {
            logger.AddError($"We delete all the storage along the way: {storageConfiguration.GetDataDirectory()}.");
            // The three keepers are cleared first, and then the data directory is removed with its
            // files; the result of TryDeleteDirectoryWithFiles is not used.
            videowallConfigKeeper.Clear();
            commonConfigKeeper.Clear();
            storageStatusCycledFileKeeper.Clear();
            DirectoryHelper.TryDeleteDirectoryWithFiles(storageConfiguration.GetDataDirectory());
        }
    }
}
