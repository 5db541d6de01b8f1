namespace ArchiveStorage
{
    /// <summary>
    /// Interface for a storage, which allows to work with files on this storage
    /// </summary>
    internal interface IArchiveStorage
    {
        /// <summary>
        /// Drive of the storage
        /// </summary>
        Gardalor.NewArchive.StorageDriveInfo Drive();

        /// <summary>
        /// Access to the drive usage information
        /// </summary>
        IDriveUsageProvider DriveUsage();

        /// <summary>
        /// Is the storage available?
        /// </summary>
        bool IsStorageAvailable();

        /// <summary>
        /// Available space in bytes
        /// </summary>
        bool TryGetAvailableSpaceInBytes(out long result);

        /// <summary>
        /// Last modification time of the file
        /// </summary>
        /// <param name="file">The desired file</param>
        System.DateTime GetLastModifiedTime(IItemLocation file);

        /// <summary>
        /// Get the state of the file
        /// </summary>
        /// <param name="databaseFile">File structure</param>
        IArchiveStream GetFileState(IItemLocation databaseFile);
        /// <summary>
        /// The same lookup keyed by an index key instead of an item location.
        /// </summary>
        IArchiveStream GetFileState(IndexKey databaseFile);

        /// <summary>
        /// Get a stream
        /// </summary>
        /// <param name="databaseFile">File structure</param>
        /// <param name="size">Desired stream size</param>
        /// <param name="isWritable">Stream open for writing?</param>
        IArchiveWriter OpenWriteStream(IItemLocation databaseFile, long size, bool isWritable);
        /// <summary>
        /// This overload has no isWritable flag; the implementation decides how the stream is
        /// opened.
        /// </summary>
        IArchiveWriter OpenWriteStream(IndexKey databaseFile, long size);
        /// <summary>
        /// Opens a stream for a directory rather than a single file.
        /// </summary>
        IArchiveWriter OpenWriteStream(FolderLocation databaseDirectory, long size);

        /// <summary>
        /// Check, and if possible, get whether the file is closed
        /// </summary>
        /// <param name="databaseFile">File structure</param>
        /// <param name="isClosed">Is the file closed?</param>
        bool TryIsFileClosed(IItemLocation databaseFile, out bool isClosed);

        /// <summary>
        /// Checks if the folder can be removed
        /// </summary>
        /// <param name="databaseFile">File structure</param>
        bool CanRemoveFolder(IndexKey databaseFile);

        bool RemoveFolderIndex(FolderLocation folder);
        /// <summary>
        /// Checks if the tag type is in this storage
        /// </summary>
        /// <param name="archiveType">Archive type</param>
        /// <param name="tagTypeId">TagType ID</param>
        bool HasFolderEntry(ArchiveKey archiveType, System.Guid tagTypeId);

        /// <summary>
        /// Get identifiers of all folders
        /// </summary>
        System.Collections.Generic.IEnumerable<System.Guid> GetFolderIds();

        /// <summary>
        /// Get all used archive types by this ID
        /// </summary>
        /// <param name="archiveTypeId">ID of the desired archive type</param>
        System.Collections.Generic.IEnumerable<Gardalor.NewArchive.ArchiveTypes> GetArchiveTypes(System.Guid archiveTypeId);

        /// <summary>
        /// Get all files of this archive type
        /// </summary>
        /// <param name="archiveTypeId">ID of the desired archive type</param>
        /// <param name="archiveType">Archive type</param>
        System.Collections.Generic.IEnumerable<MediaKey> GetArchiveFiles(System.Guid archiveTypeId, Gardalor.NewArchive.ArchiveTypes archiveType);

        /// <summary>
        /// Receiving IDs used by the archive type by this file
        /// </summary>
        /// <param name="rootFolderId">Root folder ID, if it exists, if it does not exist, set it to an empty GUID</param>
        /// <param name="archiveType">Archive type</param>
        /// <param name="mediaKey">Desired file</param>
        System.Collections.Generic.IEnumerable<System.Guid> GetArchiveIdsByFile(System.Guid rootFolderId, Gardalor.NewArchive.ArchiveTypes archiveType, MediaKey mediaKey);

        /// <summary>
        /// Receiving IDs used by the archive type by this file
        /// </summary>
        /// <param name="rootFolderId">Root folder ID, if it exists, if it does not exist, set it to an empty GUID</param>
        /// <param name="archiveType">Archive type</param>
        /// <param name="mediaKey">Desired file</param>
        /// <param name="formatId">ID of desired format, used to trim other formats from the initial sampling</param>
        System.Collections.Generic.IEnumerable<System.Guid> GetArchiveIdsInRange(System.Guid rootFolderId, Gardalor.NewArchive.ArchiveTypes archiveType, MediaKey mediaKey, System.Guid formatId);

        /// <summary>
        /// Get IDs of all indexes
        /// </summary>
        System.Collections.Generic.IEnumerable<System.Guid> GetAllIndexes();

        /// <summary>
        /// Receive IDs of the indexes of the folder
        /// </summary>
        /// <param name="folderId">ID of the folder</param>
        System.Collections.Generic.IEnumerable<System.Guid> GetIndexes(System.Guid folderId);
    }
}
