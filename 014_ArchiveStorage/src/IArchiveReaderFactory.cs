using System;

namespace ArchiveStorage
{
    /// <summary>
    /// Archive reader factory interface.
    /// </summary>
    internal interface IArchiveReaderFactory
    {
        /// <summary>
        /// Create a reader for the storage.
        /// </summary>
        TimedFlag CreateReader(IArchiveStorage storage, long position);

        /// <summary>
        /// Set the limit.
        /// </summary>
        void SetLimit(Guid id, long limit);

        /// <summary>
        /// Trim.
        /// </summary>
        void Trim(Guid id, long size);
    }
}
