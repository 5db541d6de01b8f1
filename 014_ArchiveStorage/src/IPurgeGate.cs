namespace ArchiveStorage
{
    /// <summary>
    /// Purge gate interface.
    /// </summary>
    internal interface IPurgeGate
    {
        /// <summary>
        /// Checks that the folder can be archived.
        /// </summary>
        bool CanArchiveFile(FolderLocation folder);

        /// <summary>
        /// Checks that the folder is contained.
        /// </summary>
        bool ContainsFolder(FolderLocation folder);
    }
}
