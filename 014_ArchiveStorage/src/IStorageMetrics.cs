namespace ArchiveStorage
{
    /// <summary>
    /// Storage metrics.
    /// </summary>
    internal interface IStorageMetrics
    {
        /// <summary>
        /// Total bytes.
        /// </summary>
        long TotalBytes { get; }

        /// <summary>
        /// Used bytes.
        /// </summary>
        long UsedBytes { get; }

        /// <summary>
        /// Free bytes.
        /// </summary>
        long FreeBytes { get; }

        /// <summary>
        /// Archive type.
        /// </summary>
        Gardalor.NewArchive.ArchiveTypes GetArchiveType();
    }
}
