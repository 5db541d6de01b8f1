using System;

namespace ArchiveStorage
{
    /// <summary>
    /// Offset tracker interface.
    /// </summary>
    internal interface IOffsetTracker
    {
        /// <summary>
        /// Get the offset by the given ID.
        /// </summary>
        long GetOffset(Guid id);

        /// <summary>
        /// Set the offset by the given ID.
        /// </summary>
        void SetOffset(Guid id, long offset);

        /// <summary>
        /// Write offsets.
        /// </summary>
        void Commit();
    }
}
