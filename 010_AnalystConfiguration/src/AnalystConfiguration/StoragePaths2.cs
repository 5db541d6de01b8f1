/*
 * Holds one fixed set of storage locations: a data directory, a common config file name, a plans
 * directory, a status file path and a video wall file path. Because the constructor is private,
 * the only instances created are DefaultPaths, built from the backup values of StoragePaths, and
 * AlternatePaths, built from its main storage values.
 */
namespace AnalystConfiguration
{
    class StoragePaths2
    {
        private readonly string storageFolderPath;

        /// <summary>
        /// This is a name relative to the data directory: ConfigurationStore joins it with
        /// GetDataDirectory. The status and video wall paths, by contrast, are used as they are.
        /// </summary>
        private readonly string commonConfigurationFileName;

        private readonly string mapsDirPath;

        private readonly string storageStatusFilePath;

        private readonly string videowallConfigurationFilePath;

        public string GetDataDirectory()
        {
            return storageFolderPath;
        }

        public string GetConfigFilePath()
        {
            return commonConfigurationFileName;
        }

        public string GetPlansDirectory()
        {
            return mapsDirPath;
        }

        public string GetStatusFilePath()
        {
            return storageStatusFilePath;
        }

        public string GetVideowallFilePath()
        {
            return videowallConfigurationFilePath;
        }

        private StoragePaths2(string storageFolderPath, string commonConfigurationPath,  string mapsDirPath, string storageStatus, string videowall)
        {
            this.storageFolderPath              = storageFolderPath;
            this.commonConfigurationFileName    = commonConfigurationPath;
            this.mapsDirPath                    = mapsDirPath;
            this.storageStatusFilePath          = storageStatus;
            this.videowallConfigurationFilePath = videowall;
        }

        /// <summary>
        /// Built once by the static initializer, so GetBackupRootPath is called a single time and
        /// its later results are not picked up.
        /// </summary>
        public static readonly StoragePaths2 DefaultPaths = new StoragePaths2(StoragePaths.GetBackupRootPath(), StoragePaths.BackupConfigFileName, StoragePaths.BackupPlansPath, StoragePaths.BackupStorageStatusPath, StoragePaths.BackupVideowallConfigPath);

        public static readonly StoragePaths2 AlternatePaths = new StoragePaths2(StoragePaths.GetStorageRootPath(), StoragePaths.ConfigFileName, StoragePaths.PlansPath, StoragePaths.StorageStatusPath, StoragePaths.VideowallConfigPath);
    }
}
