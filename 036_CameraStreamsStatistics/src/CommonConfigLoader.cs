/*
 * Reads the backed-up CommonConfig from a fixed file under the data folder, through a cycled file
 * keeper.
 */
using System.IO;
using Gardalor.Config;
using Gardalor.Util;
using Frames2;
using Imaging;

namespace CameraStreamsStatistics
{
    public static class CommonConfigLoader
    {
        public static CommonConfig GetBackupConfig()
        {
            CommonConfig config;
            // The success flag is discarded, so a missing backup returns whatever TryGetData
            // leaves in the out value instead of raising an error.
            BackupKeeper.TryGetData(out config);
            return config;
        }

        private static readonly string BackupPath = Path.Combine(Path.Combine(PathProvider.GetDataFolder(), "ConfigStorageBackup"), "BackupConfig.CmnConf");
        private static readonly LogChannel BackupLog = Log.GetLogger("Local_Backup_Getter");
        /// <summary>
        /// Static initializers run in textual order, so this field must stay below BackupPath and
        /// BackupLog. Above them it would receive them uninitialized.
        /// </summary>
        private static readonly CycledFileKeeper<CommonConfig> BackupKeeper = new CycledFileKeeper<CommonConfig>(BackupPath, BackupLog, false, false);
    }
}
