namespace ArchiveStorage
{
    /// <summary>
    /// Drive usage provider.
    /// </summary>
    internal interface IDriveUsageProvider
    {
        /// <summary>
        /// Occupied bytes on the drive.
        /// </summary>
        long GetDriveOccupiedBytes();
    }
}
