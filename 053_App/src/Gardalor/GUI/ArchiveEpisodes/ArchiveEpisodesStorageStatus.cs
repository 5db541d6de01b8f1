/*
 * Archive storage figures in megabytes from the storage status endpoint. They are all zero, with
 * the flag false, when the request fails.
 */
using System;

namespace Gardalor.GUI.ArchiveEpisodes
{
    [Serializable]
    public class ArchiveEpisodesStorageStatus
    {
        public long TotalSpaceForArchiveMb { get; set; }

        public long FreeSpaceForArchiveMb { get; set; }

        public bool IsLowFreeStorageSpace { get; set; }
    }
}
