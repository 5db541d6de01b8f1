using System;
using System.Collections.Generic;
using Gardalor.NewArchive;

namespace Gardalor.Archiving
{
    /// <summary>
    /// What an archive server holds and how it is doing: its time range, the kinds of archive on
    /// it, its error flags and per channel the first and last frame times.
    /// </summary>
    [Serializable]
    public partial class ArchiveServerInfo
    {
        public DateTime? MinArchiveTime { get; set; }

        public DateTime? MaxArchiveTime { get; set; }

        public bool? IsErrorInFramesSaving { get; set; }

        public bool? IsErrorInDbSaving { get; set; }

        public bool? IsErrorInAllDrivesCorrupted { get; set; }

        public List<ArchiveTypes> AvailableArchiveTypes { get; set; } = new List<ArchiveTypes>();

        public List<ArchiveChannelInfo> ChannelsInfo { get; set; } = new List<ArchiveChannelInfo>();
    }
}
