using System;

namespace Gardalor.Archiving
{
    /// <summary>
    /// An event database listed in a logical drive's configuration, with its time range.
    /// </summary>
    [Serializable]
    public class ArchiveDbConfig
    {
        /// <summary>
        /// The layout version of databases made now; an older database is followed by a new one.
        /// </summary>
        public const int CurrentDbVersion = 2;

        public Guid DbId { get; set; }

        public DateTime? StartTime { get; set; }

        public DateTime? FinishTime { get; set; }

        public bool NotInitialized { get; set; }

        public int DbVersion { get; set; }
    }
}
