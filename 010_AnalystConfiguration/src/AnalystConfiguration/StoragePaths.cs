/*
 * Builds file-system locations under the application data path for the live config storage and its
 * backup copy, each with Plans, VideowallConfig and StorageStatus entries.
 */
using AppEnvironment;
using System.IO;

namespace AnalystConfiguration
{
	public class StoragePaths
	{
		public static string GetServerConfigsPath()
		{
			// Unlike the other paths, this ends in a file name inside a ServerConfigs folder.
			return Path.Combine(AppPaths.GetDataPath(), "ServerConfigs", StoragePaths.StorageInfoFileName);
		}

		public static string GetBackupRootPath()
		{
			return Path.Combine(AppPaths.GetDataPath(), "ConfigStorageBackup");
		}

		public static string GetStorageRootPath()
		{
			return Path.Combine(AppPaths.GetDataPath(), StoragePaths.ConfigStorageFolderName);
		}

		public static readonly string StorageInfoFileName = "StorageInfo";

		/// <summary>
		/// These path fields are computed once at type initialization, while the Get methods
		/// recompute on each call.
		/// </summary>
		public static readonly string BackupPlansPath = Path.Combine(StoragePaths.GetBackupRootPath(), "Plans");

		public static readonly string BackupVideowallConfigPath = Path.Combine(StoragePaths.GetBackupRootPath(), "VideowallConfig");

		public static readonly string BackupConfigFileName = "BackupConfig.CmnConf";

		public static readonly string BackupStorageStatusPath = Path.Combine(StoragePaths.GetBackupRootPath(), "StorageStatus");

		/// <summary>
		/// Must stay declared above PlansPath, VideowallConfigPath and StorageStatusPath: static
		/// initializers run in textual order, and GetStorageRootPath reads this field while they
		/// initialize.
		/// </summary>
		public static readonly string ConfigStorageFolderName = "ConfigStorage";

		public static readonly string PlansPath = Path.Combine(StoragePaths.GetStorageRootPath(), "Plans");

		public static readonly string VideowallConfigPath = Path.Combine(StoragePaths.GetStorageRootPath(), "VideowallConfig");

		public static readonly string ConfigFileName = "Config.CmnConf";

		/// <summary>
		/// Declared before StorageStatusPath, which reads it during initialization.
		/// </summary>
		public static readonly string StorageStatusFileName = "StorageStatus";

		public static readonly string StorageStatusPath = Path.Combine(StoragePaths.GetStorageRootPath(), StoragePaths.StorageStatusFileName);
	}
}
