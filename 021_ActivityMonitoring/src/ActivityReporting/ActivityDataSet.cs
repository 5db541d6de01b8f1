/*
 * Groups labeled zone timelines by channel id and then by zone id for one report range, and sums
 * the durations of a zone's segments.
 */
using System;
using System.Collections.Generic;

namespace ActivityReporting
{
    public class ActivityDataSet
    {
        #region Fields

        public DateTime ReportStart;
        public DateTime ReportEnd;

        /// <summary>
        /// periodsByChannel[channelID][zoneId].
        /// </summary>
        public Dictionary<Guid, Dictionary<Guid, ZoneTimeline>> periodsByChannel;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds one labeled timeline per card, keyed by the card's Id as channel and its ZoneId
        /// as zone. A repeated channel and zone pair keeps the last card's label.
        /// </summary>
        public ActivityDataSet(
            List<ZoneCard> periodsData,
            DateTime startTime,
            DateTime endTime)
        {
            ReportStart = startTime;
            ReportEnd = endTime;

            periodsByChannel = new Dictionary<Guid, Dictionary<Guid, ZoneTimeline>>();

            for (var i = 0; i < periodsData.Count; i++)
            {
                var detailedData = new ZoneTimeline
                {
                    Label = periodsData[i].Name
                };

                if (!periodsByChannel.ContainsKey(periodsData[i].Id))
                    periodsByChannel[periodsData[i].Id] = new Dictionary<Guid, ZoneTimeline>();

                periodsByChannel[periodsData[i].Id][periodsData[i].ZoneId] = detailedData;
            }
        }

        /// <summary>
        /// Sums the lengths of the zone's segments. An open segment, whose Stop is
        /// DateTime.MaxValue, is counted up to stopReport, which must then be non-null. An unknown
        /// channel or zone id throws KeyNotFoundException.
        /// </summary>
        public TimeSpan GetTotalDuration(Guid channelId, Guid zoneId, DateTime? startReport, DateTime? stopReport)
        {
            var durationCounter = new TimeSpan();

            foreach (var workPeriod in periodsByChannel[channelId][zoneId].Segments)
            {
                if (workPeriod.Stop == DateTime.MaxValue)
                    durationCounter += (stopReport - workPeriod.StartTime).Value;
                else
                    durationCounter += workPeriod.Stop - workPeriod.StartTime;
            }

            return durationCounter;
        }

        #endregion
    }
}
