using System;
using System.IO;

namespace AppEnvironment
{
    /// <summary>
    /// The server's folders. The data folder is GARDALOR_DATA when set, else the Data folder of the
    /// server's data directory (AppServices.ServerPaths); it can also be set by the host (DataPath).
    /// </summary>
    public static class AppPaths
    {
        private static string _dataPath;

        /// <summary>Sets the data folder (before anything reads a path).</summary>
        public static string DataPath
        {
            get { return _dataPath ?? (_dataPath = Environment.GetEnvironmentVariable("GARDALOR_DATA") ?? Path.Combine(AppServices.ServerPaths.DataDirectory, "Data")); }
            set { _dataPath = value; }
        }

        public static string GetCommonAppDataPath() => Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        public static string GetExecutablePath() => AppDomain.CurrentDomain.BaseDirectory;

        public static string GetDataPath() => DataPath;

        public static string GetDataDirectory() => DataPath;

        /// <summary>Where old config copies are kept before an upgrade.</summary>
        public static string GetBackupsDirPath() => Path.Combine(DataPath, "Backups");

        /// <summary>The file the previous server version's config is preserved in.</summary>
        public static string GetPreservedFilePath() => Path.Combine(DataPath, "Preserved", "Config.CmnConf");
    }
}
