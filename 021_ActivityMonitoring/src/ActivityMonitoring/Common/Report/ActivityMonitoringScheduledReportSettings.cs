/*
 * Holds the choices for a scheduled activity report: its period, report type, channel and zone
 * ids, and time intervals. Two settings objects can be compared by value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Action_;
using Gardalor.ScheduledReports;
using Gardalor.ScheduledReports.Common;

namespace ActivityMonitoring.Common.Report
{
    [Archiving2.Reporting]
    [Serializable]
    public class ActivityMonitoringScheduledReportSettings : IActivityMonitoringScheduledReportSettings
    {
        private ReportPeriod _reportPeriod;
        private ScheduledReportType _scheduledReportType;
        private List<Guid> _channelIds;
        private List<Guid> _zoneIds;
        private List<TimeInterval> _intervals;

        public List<TimeInterval> Intervals { get => _intervals; set => _intervals = value; }
        public List<Guid> ChannelIds { get => _channelIds; set => _channelIds = value; }
        public List<Guid> ZoneIds { get => _zoneIds; set => _zoneIds = value; }
        public ReportPeriod Period { get => _reportPeriod; set => _reportPeriod = value; }
        public ScheduledReportType ScheduledReportType { get => _scheduledReportType; set => _scheduledReportType = value; }

        /// <summary>
        /// Returns false for null or any other settings type. Otherwise the period and type are
        /// compared with object.Equals, and the three lists element by element in order, so the
        /// same ids in a different order make the settings unequal.
        /// </summary>
        public bool Equals(IScheduledReportSettings other)
        {
            if (!(other is ActivityMonitoringScheduledReportSettings reportOther))
                return false;

            if (ReferenceEquals(this, reportOther))
                return true;

            // Period, report type, channels, zones and intervals must all match.
            return Equals(Period, reportOther.Period)
                && Equals(ScheduledReportType, reportOther.ScheduledReportType)
                && ListsEqual(ChannelIds, reportOther.ChannelIds)
                && ListsEqual(ZoneIds, reportOther.ZoneIds)
                && ListsEqual(Intervals, reportOther.Intervals);
        }

        /// <summary>
        /// Two null lists count as equal, but a null list and a present one do not; for example,
        /// null against an empty list gives false.
        /// </summary>
        private static bool ListsEqual<T>(List<T> a, List<T> b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a == null || b == null)
                return false;
            return a.SequenceEqual(b);
        }

        /// <summary>
        /// Every settings object is accepted.
        /// </summary>
        public bool IsValid()
        {
            return true;
        }
    }
}
