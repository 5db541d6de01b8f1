/*
 * Holds the filters and scheduling choices for a plate report: car groups, directions, content
 * type, period, report type, time intervals, channels, parking ids and chart step. The default
 * constructor copies a preset built by GetDefaultSettings. The copy constructor duplicates every
 * list and the period. Two equality paths exist. ==, != and Equals(object) compare the two lists
 * by reference, along with the period and the report type. The IScheduledReportSettings Equals
 * compares groups and directions element by element, plus the period. After deserialization,
 * OnDeserialized fills in missing intervals, channels and parking ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Gardalor.Action_;
using Gardalor.ScheduledReports;
using Gardalor.ScheduledReports.Common;
using PlateRecognition.Common;
using PlateRecognition.Report.Parking.Counting;
using PlateRecognition.Settings;
using AutoVPRSPlugin.Core.Events;
using Markers;

namespace AutoVPRSPlugin
{
    [Serializable]
    [EventMarker]
    public class PlateScheduledReportSettings : IScheduledReportSettings
    {
        /// <summary>
        /// Both lists are readonly references, but their contents can still be changed through the
        /// getters.
        /// </summary>
        private readonly List<Directions> _directionForPlateNumbers;
        private readonly List<CarGroup> _groups;
        private ReportPeriod _period;
        private ScheduledReportType _scheduledReportType;

        [OptionalField]
        private List<TimeInterval> _intervals;

        [OptionalField]
        private List<Guid> _channelIds;

        [OptionalField]
        private ScheduledReportContentType _scheduledReportContentType;

        [OptionalField]
        private ChartStep _chartStep;

        [OptionalField]
        private List<Guid> _parkingIds;

        /// <summary>
        /// Period, report type and chart step stay at their defaults here, and Intervals and
        /// ChannelIds stay null. Only ParkingIds gets an empty list.
        /// </summary>
        public PlateScheduledReportSettings(List<CarGroup> groups, List<Directions> directionForPlateNumbers,
            ScheduledReportContentType scheduledReportContentType)
        {
            _groups = groups;
            _directionForPlateNumbers = directionForPlateNumbers;
            _scheduledReportContentType = scheduledReportContentType;
            _parkingIds = new List<Guid>();
        }

        /// <summary>
        /// Настройки отчета по всем номерам, имеет состав групп и направлений по умолчанию.
        /// </summary>
        public PlateScheduledReportSettings()
        {
            // The preset comes from the three-argument constructor, so Period ends up null and
            // Intervals and ChannelIds are never assigned.
            var defSettings = GetDefaultSettings();
            _period = defSettings.Period;
            _groups = defSettings.Groups;
            _scheduledReportType = defSettings.ScheduledReportType;
            _chartStep = defSettings.ChartStep;
            _parkingIds = defSettings.ParkingIds;
            _directionForPlateNumbers = defSettings.DirectionForPlateNumbers;
            _scheduledReportContentType = defSettings.ScheduledReportContentType;
        }

        /// <summary>
        /// копия настроек
        /// </summary>
        public PlateScheduledReportSettings(PlateScheduledReportSettings settings)
        {
            // The source must have non-null Period, Intervals, ChannelIds and ParkingIds. A null
            // list makes the List constructor throw ArgumentNullException, and a null Period
            // throws NullReferenceException. Objects from the other constructors have a null
            // Period and null Intervals and ChannelIds. After OnDeserialized, Intervals,
            // ChannelIds and ParkingIds are non-null, but Period is only as present as the
            // serialized data.
            _directionForPlateNumbers = new List<Directions>(settings.DirectionForPlateNumbers);
            _groups = new List<CarGroup>(settings.Groups);
            _scheduledReportContentType = settings.ScheduledReportContentType;
            // The period is rebuilt from its end time and length, so the copy gets its own
            // ReportPeriod instance.
            Period = new ReportPeriod(settings.Period.EndTimeUtc, settings.Period.PeriodLength);
            _intervals = new List<TimeInterval>(settings.Intervals);
            _channelIds = new List<Guid>(settings.ChannelIds);
            _parkingIds = new List<Guid>(settings.ParkingIds);
            _chartStep = settings.ChartStep;
            _scheduledReportType = settings.ScheduledReportType;
        }

        public List<Directions> DirectionForPlateNumbers => _directionForPlateNumbers;

        public List<CarGroup> Groups => _groups;

        public ScheduledReportContentType ScheduledReportContentType=>_scheduledReportContentType;

        /// <summary>
        /// Период, за который предоставляется отчет.
        /// </summary>
        public ReportPeriod Period
        {
            get => _period;
            set => _period = value;
        }

        /// <summary>
        /// Тип отчёта.
        /// </summary>
        public ScheduledReportType ScheduledReportType
        {
            get => _scheduledReportType;
            set => _scheduledReportType = value; 
        }

        public List<TimeInterval> Intervals
        {
            get => _intervals;
            set => _intervals = value;
        }

        /// <summary>
        /// Список каналов за которыми ведется мониторинг или за которые формируется отчет.
        /// </summary>
        public List<Guid> ChannelIds
        {
            get => _channelIds;
            set => _channelIds = value;
        }

        public ChartStep ChartStep
        {
            get => _chartStep;
            set => _chartStep = value;
        }

        public List<Guid> ParkingIds
        {
            get => _parkingIds;
            set => _parkingIds = value;
        }

        /// <summary>
        /// Returns Standard content with empty group and direction lists.
        /// </summary>
        public static PlateScheduledReportSettings GetDefaultSettings()
        {
            var type = ScheduledReportContentType.Standard;


            var settings = new PlateScheduledReportSettings(
                new List<CarGroup>(),
                new List<Directions>(),
                type);
            return settings;
        }

        /// <summary>
        /// Calls the static object.Equals, which handles nulls before reaching the Equals(object)
        /// override.
        /// </summary>
        public static bool operator ==(PlateScheduledReportSettings left, PlateScheduledReportSettings right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(PlateScheduledReportSettings left, PlateScheduledReportSettings right)
        {
            return !Equals(left, right);
        }

        #region IScheduledReportSettings

        /// <summary>
        /// IScheduledReportSettings implementation
        /// </summary>
        public bool Equals(IScheduledReportSettings other)
        {
            if (ReferenceEquals(null, other)) return false;
            var settings = other as PlateScheduledReportSettings;
            if (ReferenceEquals(null, settings)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Lists are compared element by element in order, so the same groups in a different
            // order are not equal. Report type, intervals, channels, parking ids, chart step and
            // content type are not compared.
            return Groups.SequenceEqual(settings.Groups) &&
                   DirectionForPlateNumbers.SequenceEqual(settings.DirectionForPlateNumbers) &&
                   Equals(Period, other.Period);
        }

        /// <summary>
        /// Always returns true, so no setting is rejected.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }

        #endregion IScheduledReportSettings

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            // Overload resolution picks the protected Equals(PlateScheduledReportSettings), which
            // compares the lists by reference, not the element-wise interface version.
            return Equals((PlateScheduledReportSettings) obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiplication by 397 wrap on overflow instead of throwing. The
            // list hashes are reference-based, matching the reference comparison in the protected
            // Equals.
            unchecked
            {
                var hashCode = _directionForPlateNumbers?.GetHashCode() ?? 0;
                hashCode = (hashCode * 397) ^ (_groups?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (_period?.GetHashCode() ?? 0);
                hashCode = (hashCode * 397) ^ (int) _scheduledReportType;
                return hashCode;
            }
        }

        /// <summary>
        /// Assumes other is non-null, which Equals(object) guarantees before calling it.
        /// </summary>
        protected bool Equals(PlateScheduledReportSettings other)
        {
            return Equals(_directionForPlateNumbers, other._directionForPlateNumbers) &&
                   Equals(_groups, other._groups) && Equals(_period, other._period) &&
                   _scheduledReportType == other._scheduledReportType;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // A missing or empty interval list becomes a single one-day interval starting at
            // DateTime.MinValue.
            if (Intervals == null || !Intervals.Any())
                Intervals = new List<TimeInterval>
                {
                    new TimeInterval(DateTime.MinValue, DateTime.MinValue.AddDays(1))
                };

            // Null channel and parking lists are replaced with empty lists, so code using them can
            // skip null checks.
            if (ChannelIds == null)
                ChannelIds = new List<Guid>();

            if (ParkingIds == null)
                ParkingIds = new List<Guid>();
        }
    }

}
