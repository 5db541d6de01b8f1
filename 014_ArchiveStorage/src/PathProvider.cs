namespace ArchiveStorage
{
    /// <summary>
    /// How the server runs: in demo mode an archive is temporary, and a later archive may take its
    /// drive over (ArchiveDriveProcessor's rules).
    /// </summary>
    public static class PathProvider
    {
        public static bool DemoMode { get; set; }

        public static bool IsDemoMode() => DemoMode;

        /// <summary>
        /// The server's data folder (the archive's state and synchronisation files).
        /// </summary>
        public static string GetDataDirectory() => ArchiveCommon.ArchivePaths.DataFolder;
    }
}
