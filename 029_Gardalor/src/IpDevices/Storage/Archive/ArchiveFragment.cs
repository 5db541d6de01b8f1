/*
 * Serializable archive time span whose start, end and duration are fixed at construction.
 */
using System;
using Gardalor.Common;

namespace Gardalor.IpDevices.Storage.Archive
{
    [Serializable, SerializationMarker]
    public class ArchiveFragment
    {
        public DateTime StartTime { get; private set; }

        public DateTime EndTime { get; private set; }

        public TimeSpan Duration { get; private set; }

        public ArchiveFragment(DateTime startTime, DateTime endTime)
        {
            StartTime = startTime;
            EndTime = endTime;
            // Duration is computed once, so 10:00 to 10:15 gives 15 minutes, and an end before the
            // start gives a negative span.
            Duration = EndTime - StartTime;
        }
    }
}
