namespace Gardalor.Archiving.DatabaseBackup
{
    /// <summary>
    /// BackupErrorType
    /// </summary>
    internal enum BackupErrorType
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// LevelMissing
        /// </summary>
        LevelMissing = 1,
        /// <summary>
        /// DeltaMissing
        /// </summary>
        DeltaMissing = 2,
        /// <summary>
        /// WinApiError
        /// </summary>
        WinApiError = 3
    }
}
