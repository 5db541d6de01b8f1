/*
 * Holds the settings for a people-counting scheduled report: the report period, the aggregation
 * step, the report type, the day intervals and the channel ids. Chart rendering reads the
 * aggregation step through AgregatePeriodType to pick label formats, and IsValid limits how many
 * aggregated points a period may produce. There are two equality paths. The == and != operators
 * and Equals(object) compare aggregation step, period and report type.
 * Equals(IScheduledReportSettings) compares aggregation step, period, channel ids and intervals.
 * After binary deserialization a hook fills in intervals and channel ids when the stored data
 * lacks them.
 */
using System;
using Gardalor.Common;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Gardalor.Action_;
using Gardalor.ScheduledReports;
using Gardalor.ScheduledReports.Common;
using CommonTools.ScheduledReports;

namespace PeopleCounting.Common
{
    /// <summary>
    /// The fields below are the serialized layout, so renaming or retyping a field changes which
    /// stored values they receive on load.
    /// </summary>
    [Serializable]
    [SerializationMarker]
    public class PeopleCountingScheduledReportSettings : IScheduledReportSettings, IEquatable<IScheduledReportSettings>
    {
        [NonSerialized] public static readonly int MaxValueCountOnChart = 125;

        /// <summary>
        /// The default and TimeSpan constructors leave this at its field default; only the copy
        /// constructor and the Period setter assign it.
        /// </summary>
        private ReportPeriod _reportPeriod;
        private TimeSpan _aggregatePeriod;
        private ScheduledReportType _scheduledReportType;
        /// <summary>
        /// OptionalField lets data serialized without these two lists still load, and
        /// OnDeserialized then supplies defaults for them.
        /// </summary>
        [OptionalField] private List<TimeInterval> _intervals;
        [OptionalField] private List<Guid> _channelIds;

        /// <summary>
        /// default settings
        /// </summary>
        public PeopleCountingScheduledReportSettings()
        {
            // Only the aggregation step and report type are copied from the default instance, so
            // this constructor gives a one-hour step while intervals and channel ids stay null.
            var defaultSettings = GetDefaultSettings();
            _reportPeriod = defaultSettings.Period;
            _aggregatePeriod = defaultSettings.AgregatePeriod;
            _scheduledReportType = defaultSettings.ScheduledReportType;
        }

        /// <summary>
        /// settings with custom periods
        /// </summary>
        public PeopleCountingScheduledReportSettings(TimeSpan agregatePeriod)
        {
            _aggregatePeriod = agregatePeriod;
        }

        /// <summary>
        /// Builds a new ReportPeriod and new lists, so later edits to the copy's lists do not reach
        /// the source; the source must have non-null intervals and channel ids, since the List
        /// constructor throws on null.
        /// </summary>
        public PeopleCountingScheduledReportSettings(PeopleCountingScheduledReportSettings settings)
        {
            _reportPeriod = new ReportPeriod(settings.Period.EndTimeUtc, settings.Period.PeriodLength);
            _aggregatePeriod = settings.AgregatePeriod;
            ScheduledReportType = settings.ScheduledReportType;
            _intervals = new List<TimeInterval>(settings._intervals);
            _channelIds = new List<Guid>(settings.ChannelIds);
        }

        public ReportPeriod Period
        {
            get { return _reportPeriod; }
            set { _reportPeriod = value; }
        }

        public TimeSpan AgregatePeriod
        {
            get { return _aggregatePeriod; }
            set { _aggregatePeriod = value; }
        }

        public ScheduledReportType ScheduledReportType
        {
            get { return _scheduledReportType; }
            set { _scheduledReportType = value; }
        }

        /// <summary>
        /// Intervals of day with start and end
        /// </summary>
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
        /// Recomputed from AgregatePeriod on each read; the chart helpers switch on it to choose
        /// label formats.
        /// </summary>
        public PeriodType AgregatePeriodType => PeopleCountingPlugin.ReportFormatting.PeriodTypeConverter.ToPeriodType(AgregatePeriod);

        /// <summary>
        /// Goes through object.Equals, which for two non-null instances ends in the protected
        /// Equals, so intervals and channel ids play no part in == or !=.
        /// </summary>
        public static bool operator ==(PeopleCountingScheduledReportSettings left, PeopleCountingScheduledReportSettings right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(PeopleCountingScheduledReportSettings left, PeopleCountingScheduledReportSettings right)
        {
            return !Equals(left, right);
        }

        public static PeopleCountingScheduledReportSettings GetDefaultSettings()
        {
            return new PeopleCountingScheduledReportSettings(TimeSpan.FromHours(1));
        }

        public bool IsValid()
        {
            var condition1 = _reportPeriod.PeriodLength > TimeSpan.Zero;
            // Counts how many aggregated points the period yields. A one-day period with a
            // one-hour step gives 86400 / 3600 = 24, within the limit of 125; a five-minute step
            // gives 288 and fails.
            var condition2 = _reportPeriod.PeriodLength.TotalSeconds / AgregatePeriod.TotalSeconds <= MaxValueCountOnChart;
            // The step must be positive and no longer than the period; a zero step makes the
            // division above infinite or NaN, so condition2 is false as well.
            var condition3 = AgregatePeriod > TimeSpan.Zero && AgregatePeriod <= _reportPeriod.PeriodLength && condition2;
            return condition1 && condition3;
        }

        /// <summary>
        /// Compares aggregation step, period, channel ids and intervals in list order, treating a
        /// null list as empty; report type is not compared, and any other implementation of the
        /// interface is unequal.
        /// </summary>
        public bool Equals(IScheduledReportSettings other)
        {
            if (ReferenceEquals(other, null)) return false;

            var ours = other as PeopleCountingScheduledReportSettings;
            if (ReferenceEquals(ours, null)) return false;

            if (ReferenceEquals(this, other)) return true;
            return AgregatePeriod.Equals(ours.AgregatePeriod) && Equals(Period, other.Period)
                && (ChannelIds ?? new List<Guid>()).SequenceEqual(ours.ChannelIds ?? new List<Guid>())
                && (Intervals ?? new List<TimeInterval>()).SequenceEqual(ours.Intervals ?? new List<TimeInterval>());
        }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requiring an exact type match means an instance of a derived class never equals a
            // base instance through this path.
            if (obj.GetType() != GetType()) return false;
            return Equals((PeopleCountingScheduledReportSettings)obj);
        }

        /// <summary>
        /// Mixes the same three values the protected Equals compares, multiplying by 397 between
        /// steps; unchecked lets the multiplication wrap instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = AgregatePeriod.GetHashCode();
                hashCode = (hashCode*397) ^ (Period != null ? Period.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (int)ScheduledReportType;
                return hashCode;
            }
        }

        protected bool Equals(PeopleCountingScheduledReportSettings other)
        {
            return AgregatePeriod.Equals(other.AgregatePeriod) && Equals(Period, other.Period) && ScheduledReportType == other.ScheduledReportType;
        }

        /// <summary>
        /// Runs after the formatter has filled the fields. A missing or empty interval list becomes
        /// one interval spanning the first day from DateTime.MinValue, and a missing channel list
        /// becomes empty.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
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
