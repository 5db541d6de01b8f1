using System;
using System.Collections.Generic;

namespace RequestProcessors
{
    /// <summary>
    /// Start time, priority and limit may be null.
    /// </summary>
    internal interface IArchiveQuery
    {
        ICollection<MediaTrack> Channels { get; }
        DateTime? StartTime { get; }
        bool IsPaused { get; set; }
        uint? Priority { get; set; }
        ushort? Limit { get; set; }
    }
}
