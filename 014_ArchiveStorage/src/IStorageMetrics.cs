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
        long TotalBytes();

        /// <summary>
        /// Used bytes.
        /// </summary>
        long UsedBytes();

        /// <summary>
        /// Free bytes.
        /// </summary>
        long FreeBytes();

        /// <summary>
        /// Archive type.
        /// </summary>
        Gardalor.NewArchive.ArchiveTypes GetArchiveType();
    }
}
