/*
 * Describes a span of archive time on one channel. Equality and overlap are judged on calendar
 * dates, while ordering uses full timestamps. Fields are set only in the constructor, and
 * ToLocalDateTime returns a new instance.
 */
using System;
using System.Runtime.Serialization;
using Gardalor.Common;

namespace Gardalor.Archiving
{
    [Serializable]
    [SerializationMarker]
    public class ArchiveDateTimeInterval : IEquatable<ArchiveDateTimeInterval>, IComparable<ArchiveDateTimeInterval>
    {
        [OptionalField]
        private readonly DateTime _startArchiveDateTime;
        [OptionalField]
        private readonly DateTime _endArchiveDateTime;
        [OptionalField]
        private readonly Guid _channelId;

        public DateTime StartArchiveDateTime => _startArchiveDateTime;
        public DateTime EndArchiveDateTime => _endArchiveDateTime;
        public Guid ChannelId => _channelId;

        public ArchiveDateTimeInterval(DateTime startArchiveDateTime, DateTime endArchiveDateTime, Guid channelId)
        {
            _startArchiveDateTime = startArchiveDateTime;
            _endArchiveDateTime = endArchiveDateTime;
            _channelId = channelId;
        }

        /// <summary>
        /// Only the Date parts are compared, so two intervals on the same channel that start and
        /// end on the same days are equal even when their times of day differ.
        /// </summary>
        public bool Equals(ArchiveDateTimeInterval other)
        {
            if (other == null)
                return false;

            return _startArchiveDateTime.Date.Equals(other.StartArchiveDateTime.Date) &&
                   _endArchiveDateTime.Date.Equals(other.EndArchiveDateTime.Date) &&
                   _channelId.Equals(other.ChannelId);
        }

        /// <summary>
        /// Orders by full start timestamp, then by full end timestamp. The channel is ignored, and
        /// other is dereferenced directly, so it must not be null.
        /// </summary>
        public int CompareTo(ArchiveDateTimeInterval other)
        {
            int startTimeCompareResult = _startArchiveDateTime.CompareTo(other.StartArchiveDateTime);
            if (startTimeCompareResult != 0)
                return startTimeCompareResult;

            return _endArchiveDateTime.CompareTo(other.EndArchiveDateTime);
        }

        public bool IsOverlapping(ArchiveDateTimeInterval other)
        {
            if (other == null)
                return false;

            // Channel ids are not checked, and the gap is counted in whole days between dates. If
            // this starts on the 5th and other ends on the 3rd, the gap is 2 and the result is
            // false; an end on the 4th gives 1, which counts as overlapping.
            TimeSpan difference = StartArchiveDateTime.Date - other.EndArchiveDateTime.Date;
            TimeSpan difference2 = other.StartArchiveDateTime.Date - EndArchiveDateTime.Date;

            return !(difference.Days > 1 || difference2.Days > 1);
        }

        public ArchiveDateTimeInterval ToLocalDateTime()
        {
            // ToLocalTime works from DateTime.Kind: Local values are returned unchanged and
            // Unspecified ones are treated as UTC.
            DateTime localStarTime = _startArchiveDateTime.ToLocalTime();
            DateTime localEndTime = _endArchiveDateTime.ToLocalTime();

            return new ArchiveDateTimeInterval(localStarTime, localEndTime, _channelId);
        }
    }
}
