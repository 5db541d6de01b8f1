/*
 * An immutable serializable command that carries a zone id and the count to set for that zone,
 * both fixed at construction.
 */
using System;
using Gardalor.Common;

namespace PeopleCounting.Common
{
    [Serializable]
    [SerializationMarker]
    public class SetZoneCountCommand
    {
        private readonly Guid _zoneId;
        private readonly long _count;

        public SetZoneCountCommand(Guid zoneId, long count)
        {
            _zoneId = zoneId;
            _count = count;
        }

        public Guid ZoneId
        {
            get { return _zoneId; }
        }

        public long Count
        {
            get { return _count; }
        }
    }
}
