using System;
using System.IO;

namespace ArchiveCommon
{
    /// <summary>
    /// Where the archive keeps its files: the archive folder on each drive, and the server's own
    /// state and old configuration files. The data folder is the ArchiveDataFolder setting, else
    /// the common application data folder (a relative setting is taken from the program's folder).
    /// </summary>
    public static class ArchivePaths
    {
        public static string DataFolder { get; set; } = string.IsNullOrWhiteSpace(System.Configuration.ConfigurationManager.AppSettings["ArchiveDataFolder"])
            ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Gardalor", "Archive")
            : Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, System.Configuration.ConfigurationManager.AppSettings["ArchiveDataFolder"]));

        public static string GetArchiveFolderName() => "GardalorArchive";

        public static string GetStateFilePath() => Path.Combine(DataFolder, "ArchiveState.bin");

        public static string GetOldConfigFilePath() => Path.Combine(DataFolder, "ArchiveConfig.xml");
    }
}
