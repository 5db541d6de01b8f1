using System;

namespace ArchiveStorage
{
    /// <summary>
    /// File records store interface.
    /// </summary>
    internal interface IFileRecordStore
    {
        /// <summary>
        /// Mark the file for deletion.
        /// </summary>
        void MarkDeleted(Guid fileId);

        /// <summary>
        /// Save the size of the file.
        /// </summary>
        void SetSize(Guid fileId, long size);

        /// <summary>
        /// Save the modification time of the file.
        /// </summary>
        void SetModified(Guid fileId, DateTime time);
    }
}
