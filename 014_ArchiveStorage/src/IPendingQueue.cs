using System;
using System.Collections.Generic;

namespace ArchiveStorage
{
    /// <summary>
    /// Queue of pending indexes
    /// </summary>
    internal interface IPendingQueue
    {
        /// <summary>
        /// Register the index
        /// </summary>
        /// <param name="index">Index</param>
        void Register(ArchiveIndex index);

        /// <summary>
        /// Take the next index
        /// </summary>
        /// <param name="index">Next index</param>
        /// <param name="archiveFiles">Related indexes</param>
        bool TryTakeNext(out ArchiveIndex index, out List<ArchiveIndex> archiveFiles);

        /// <summary>
        /// Remove the index
        /// </summary>
        /// <param name="index">Index</param>
        void Remove(ArchiveIndex index);
    }
}
