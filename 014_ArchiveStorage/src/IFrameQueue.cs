using System;
using System.Collections.Generic;

namespace ArchiveStorage
{
    /// <summary>
    /// Frame queue interface
    /// </summary>
    internal interface IFrameQueue
    {
        /// <summary>
        /// Frame event
        /// </summary>
        void AddFrameListener(Action<ArchivePointer, ArchiveDirectory> listener);

        void RemoveFrameListener(Action<ArchivePointer, ArchiveDirectory> listener);

        /// <summary>
        /// Enqueue the frame
        /// </summary>
        void Enqueue(ArchivePointer frame);

        /// <summary>
        /// Dequeue the frame
        /// </summary>
        void Dequeue(ArchivePointer frame);

        /// <summary>
        /// Checks the capacity
        /// </summary>
        bool HasCapacityFor(int count);

        /// <summary>
        /// Attach directories to the index
        /// </summary>
        bool TryAttach(ArchiveIndex index, ArchiveDirectory[] directories);

        /// <summary>
        /// Look up the index key by location
        /// </summary>
        bool TryLookup(IItemLocation location, out IndexKey key);

        /// <summary>
        /// Reset the cache
        /// </summary>
        void ResetCache();

        /// <summary>
        /// Reorder frames
        /// </summary>
        void ReorderFrames(List<TimestampedItem<ArchivePointer>> frames, List<ArchiveDirectory> directories, ArchiveIndex index);
    }
}
