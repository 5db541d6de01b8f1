/*
 * Builds report data from archived parking-zone status events. ArchiveEventQuery turns a scheduled
 * report's settings into per-batch query options. It narrows them by group plates and parking
 * zones, fetches the events for the report period, and keeps only those whose local time of day
 * falls in one of the report's intervals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Action_;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;
using AutoVPRSPlugin;
using PlateRecognition.Common;
using PlateRecognition.Events;
using PlateRecognition.Settings;

namespace PlateDatabase
{
    internal class ArchiveEventQuery
    {
        private readonly Framework.ChannelInfoSource channelInfoSource;

        public ArchiveEventQuery(Framework.ChannelInfoSource channelInfoSource)
        {
            this.channelInfoSource = channelInfoSource;
        }

        /// <summary>
        /// Collects the parking zones, channel selection and query options, then fetches
        /// ParkingZoneStatusUpdatedEvent records between the period's UTC start and end. The
        /// time-of-day filter runs last, on the fetched list.
        /// </summary>
        public List<IArchiveEvent> GetArchiveEvents(PlateScheduledReportSettings settings, Dictionary<Guid, ParkingZoneSettings> parkingZones, IEnumerable<CarRecord> records)
        {
            var parkingIds = GetParkingGuidsFromSettingsOrAll(settings, parkingZones);
            var channels = SelectedItemsStrict<Guid>.CreateStrictSelective(settings.ChannelIds);
            var queryOptions = CreateRawQueryOptions(settings, parkingIds, records);
            var since = settings.Period.StartTimeUtc;
            var until = settings.Period.EndTimeUtc;
            var events = PlateExport.ArchiveEventQuery.FetchAllArchiveEvents(channelInfoSource, channels, typeof(ParkingZoneStatusUpdatedEvent).GUID, queryOptions, since, until);
            return FilterEventsOfInterval(events, settings.Intervals);
        }

        /// <summary>
        /// With groups selected, only plates of records that belong to at least one selected group
        /// are passed to BuildQueryBatches, which fills the list. Without groups, one empty options
        /// object queries everything. In both cases the parking-zone comparison is then added to
        /// each entry.
        /// </summary>
        private static List<RawQueryOptions> CreateRawQueryOptions(PlateScheduledReportSettings settings, IReadOnlyCollection<Guid> parkingIds, IEnumerable<CarRecord> records)
        {
            var parameters = new List<RawQueryOptions>();
            var groupIds = settings.Groups.Select(g => g.Id);
            if (settings.Groups.Count > 0)
                PlateExport.ArchiveEventQuery.BuildQueryBatches(records
                        .Where(r => r.Groups.Select(g => g.Id).Any(group => groupIds.Contains(group)))
                        .Select(m => m.LicensePlateNumber)
                        .ToList(), 
                        parameters);
            else
                parameters.Add(new RawQueryOptions());

            FillIdParkingForFilter(parkingIds, parameters);

            return parameters;
        }

        /// <summary>
        /// The three lists are parallel and equally long, one slot per parking id, each with source
        /// index 0 and an Equal comparison. For ids [A, B], each option receives [0, 0], [Equal,
        /// Equal] and [A, B]. The same list instances are shared by every option.
        /// </summary>
        private static void FillIdParkingForFilter(IReadOnlyCollection<Guid> parkingIds, IEnumerable<RawQueryOptions> parameters)
        {
            var sourceIndexes = Enumerable.Repeat(0, parkingIds.Count).ToList();
            var comparisonTypes = Enumerable.Repeat(ArchiveDbDataComparisonTypes.Equal, parkingIds.Count).ToList();
            var parkingIdValues = parkingIds.Select(i => (object)i).ToList();
            foreach (var parameter in parameters)
                parameter.AddComparison(sourceIndexes, comparisonTypes, parkingIdValues);
        }

        /// <summary>
        /// A null ParkingIds counts as empty and so yields an empty list. Only ids present both in
        /// the settings and as keys of parkingZones are kept: settings {A, B} with zones {B, C}
        /// gives [B].
        /// </summary>
        private static List<Guid> GetParkingGuidsFromSettingsOrAll(PlateScheduledReportSettings settings, Dictionary<Guid, ParkingZoneSettings> parkingZones)
        {
            var parkingIds = settings.ParkingIds ?? new List<Guid>();
            return parkingZones.Where(p => parkingIds.Contains(p.Key)).Select(z => z.Key).ToList();
        }

        /// <summary>
        /// Event times are converted to local time before testing, so intervals are compared as
        /// local times of day. An event is kept if any interval contains it; an empty interval
        /// collection keeps nothing.
        /// </summary>
        private static List<IArchiveEvent> FilterEventsOfInterval(IEnumerable<IArchiveEvent> events, IReadOnlyCollection<TimeInterval> intervals)
        {
            var result = new List<IArchiveEvent>();
            foreach (var ev in events)
            {
                var eventTimeLocal = ev.RawEvent.EventTime.ToLocalTime();
                if (intervals.Any(interval => interval.IsIncludeTimeOfDay(eventTimeLocal)))
                    result.Add(ev);
            }
            return result;
        }
    }
}
