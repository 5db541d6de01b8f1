/*
 * Holds the options of a scheduled face-recognition report: whether only recognized faces are
 * shown, the face groups, the report period and type, time intervals and channel ids. Instances
 * are built from explicit values, from defaults or as a copy, and may also come from serialized
 * data. A deserialization hook fills intervals and channels when older data lacks them. Equality
 * and hashing are built on a subset of these options.
 */
namespace FaceRecognition.Settings
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using Gardalor.Action_;
    using Gardalor.ScheduledReports;
    using Gardalor.ScheduledReports.Common;
    using Common;

    [Serializable]
    public class FaceRecognitionScheduledReportSettings : IScheduledReportSettings, IEquatable<IScheduledReportSettings>
    {
        /// <summary>
        /// Readonly only as a reference: Groups hands out this same list, and callers can change
        /// its contents.
        /// </summary>
        private readonly List<FaceGroup> _groups;
        private ReportPeriod _reportPeriod;
        private ScheduledReportType _scheduledReportType;
        private bool _showOnlyRecognizedFaces;

        /// <summary>
        /// OptionalField lets data serialized without these two fields load; they arrive null and
        /// OnDeserialized replaces them.
        /// </summary>
        [OptionalField]
        private List<TimeInterval> _intervals;
        [OptionalField]
        private List<Guid> _channelIds;

        /// <summary>
        /// Copies the groups into a new list. Period, Intervals and ChannelIds stay null, and the
        /// report type keeps its default value.
        /// </summary>
        public FaceRecognitionScheduledReportSettings(bool showOnlyRecognizedFaces, IEnumerable<FaceGroup> groups)
        {
            _showOnlyRecognizedFaces = showOnlyRecognizedFaces;
            _groups = new List<FaceGroup>(groups);
        }

        /// <summary>
        /// Takes its values from GetDefaultSettings, so Period is null, the flag is false and
        /// Groups is a new empty list owned by this instance; Intervals and ChannelIds stay null.
        /// </summary>
        public FaceRecognitionScheduledReportSettings()
        {
            var defaultSettings = GetDefaultSettings();
            _reportPeriod = defaultSettings.Period;
            _scheduledReportType = defaultSettings.ScheduledReportType;
            _groups = defaultSettings.Groups;
            _showOnlyRecognizedFaces = defaultSettings.ShowOnlyRecognizedFaces;
        }

        /// <summary>
        /// Copies the flag and makes new lists of groups, intervals and channels, and builds a
        /// fresh ReportPeriod from the source's end time and length. The source must have non-null
        /// Period, Intervals and ChannelIds, or this throws.
        /// </summary>
        public FaceRecognitionScheduledReportSettings(FaceRecognitionScheduledReportSettings settings)
        {
            _showOnlyRecognizedFaces = settings.ShowOnlyRecognizedFaces;
            _groups = new List<FaceGroup>(settings.Groups);
            _reportPeriod = new ReportPeriod(settings.Period.EndTimeUtc, settings.Period.PeriodLength);
            _intervals = new List<TimeInterval>(settings.Intervals);
            _channelIds = new List<Guid>(settings.ChannelIds);
        }

        public bool ShowOnlyRecognizedFaces
        {
            get { return _showOnlyRecognizedFaces; }
            set { _showOnlyRecognizedFaces = value; }
        }


        public List<FaceGroup> Groups
        {
            get { return _groups; }
        }

        public ReportPeriod Period
        {
            get { return _reportPeriod; }
            set { _reportPeriod = value; }
        }

        public ScheduledReportType ScheduledReportType
        {
            get { return _scheduledReportType; }
            set { _scheduledReportType = value; }
        }

        public List<TimeInterval> Intervals
        {
            get { return _intervals; }
            set { _intervals = value; }
        }

        public List<Guid> ChannelIds
        {
            get { return _channelIds; }
            set { _channelIds = value; }
        }

        /// <summary>
        /// Accepts only objects of exactly this runtime type, so a subclass instance never equals a
        /// base instance, then defers to the typed comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((FaceRecognitionScheduledReportSettings) obj);
        }

        /// <summary>
        /// Combines with a multiplier of 397 inside unchecked, so overflow wraps around instead of
        /// throwing. Groups contributes a hash of its elements, in order.
        /// </summary>
        public override int GetHashCode()
        {
            // ChannelIds is left out of the hash. Because the comparison treats null and empty
            // channel lists as the same, this keeps equal objects hashing equally. A null Period
            // contributes 0.
            unchecked
            {
                var hashCode = ShowOnlyRecognizedFaces.GetHashCode();
                hashCode = (hashCode*397) ^ (Groups != null ? Groups.Aggregate(0, (h, g) => (h*397) ^ (g != null ? g.GetHashCode() : 0)) : 0);
                hashCode = (hashCode*397) ^ (Period != null ? Period.GetHashCode() : 0);
                return hashCode;
            }
        }

        public static FaceRecognitionScheduledReportSettings GetDefaultSettings()
        {
            return new FaceRecognitionScheduledReportSettings(false, new List<FaceGroup>());
        }

        /// <summary>
        /// The static object.Equals used here returns true for two nulls and false for one null;
        /// otherwise it calls the Equals(object) override.
        /// </summary>
        public static bool operator ==(FaceRecognitionScheduledReportSettings left, FaceRecognitionScheduledReportSettings right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(FaceRecognitionScheduledReportSettings left, FaceRecognitionScheduledReportSettings right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Compares groups and channels element by element, then period and the recognized-only
        /// flag. Intervals and ScheduledReportType do not take part.
        /// </summary>
        public bool Equals(IScheduledReportSettings other)
        {
            // Null, or any other IScheduledReportSettings implementation, is unequal.
            var settings = other as FaceRecognitionScheduledReportSettings;
            if (settings == null)
            {
                return false;
            }

            if (ReferenceEquals(this, settings))
            {
                return true;
            }

            var groupsEquals = Groups.SequenceEqual(settings.Groups);
            // A null channel list is treated as empty, so a null list and an empty list compare
            // equal.
            var channelsEquals = (ChannelIds ?? new List<Guid>()).SequenceEqual(settings.ChannelIds ?? new List<Guid>());
            // other.Period is the same object as settings.Period, so this compares the two periods
            // with their own Equals, and two nulls count as equal.
            var periodEquals = Equals(Period, other.Period);
            var showOnlyRecognizedFacesEquals = ShowOnlyRecognizedFaces == settings.ShowOnlyRecognizedFaces;
            return groupsEquals && channelsEquals && periodEquals && showOnlyRecognizedFacesEquals;
        }

        /// <summary>
        /// Performs no checks and accepts every configuration.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // A missing or empty interval list becomes one interval covering a full day, from
            // DateTime.MinValue to one day later. A null channel list becomes empty. All other
            // fields are left as loaded.
            if (Intervals == null || !Intervals.Any())
            {
                Intervals = new List<TimeInterval>
                {
                    new TimeInterval(DateTime.MinValue, DateTime.MinValue.AddDays(1))
                };
            }

            if (ChannelIds == null)
            {
                ChannelIds = new List<Guid>();
            }
        }
    }
}
