/*
 * Holds one mutable time span. The parameterless constructor and public setters let XmlSerializer
 * rebuild lists of it, and Set changes both ends in place.
 */
using System;
using ArchiveStorage;

namespace Gardalor.Archiving.ExternalSync
{
    [Serializable]
    [ArchiveKeys.ArchiveSerializable]
    public class SyncInterval : ITimeRange
    {
        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public SyncInterval()
        { }

        public void Set(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public SyncInterval(DateTime start, DateTime end)
        {
            Set(start, end);
        }
    }
}
