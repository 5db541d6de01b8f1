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

        bool CanDeleteFolder(FolderLocation folder);    }
}
