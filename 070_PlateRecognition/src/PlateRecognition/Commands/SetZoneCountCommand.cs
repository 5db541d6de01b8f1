/*
 * Serializable request to set a zone's count to a given value, with a comment. All three values
 * are set once in the constructor and exposed only through getters. The count is a long that is
 * not range-checked here, so zero or negative values pass through.
 */
using System;

namespace PlateRecognition.Commands
{
    [Serializable]
    public class SetZoneCountCommand
    {
        private Guid _zoneId;
        private long _count;
        private string _comment;

        public SetZoneCountCommand(Guid zoneId, long count, string comment)
        {
            _zoneId = zoneId;
            _count = count;
            _comment = comment;
        }

        public Guid ZoneId
        {
            get { return _zoneId; }
        }

        public long Count
        {
            get { return _count; }
        }

        public string Comment
        {
            get { return _comment; }
        }
    }
}
