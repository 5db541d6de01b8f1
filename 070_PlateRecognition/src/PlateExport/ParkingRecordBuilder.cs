/*
 * Turns archived parking-zone status events into a snapshot of parked-vehicle records sorted by
 * entry time, pairing each plate's entries with its exits. BuildParkingRecords walks the events
 * once, in list order, and keeps the latest unmatched entry and the latest unmatched exit per
 * plate text in two dictionaries. Whatever is still stored when the loop ends is flushed as
 * records. Each candidate record must pass IsDurationExists and the direction filter. GetGroups
 * attaches watch-list groups by plate text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.RealTimeFrameProviding;
using AutoVPRSPlugin.Core.Events;
using PlateRecognition.Common;
using PlateRecognition.Events;
using PlateRecognition.Settings;

namespace PlateExport
{
    public class ParkingRecordBuilder
    {
        /// <summary>
        /// Zone settings keyed by zone id; every ZoneId seen in an event must be present, or the
        /// indexer throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<Guid, ParkingZoneSettings> _zoneSettings;
        private readonly Dictionary<string, CarRecord> _watchListRecords;
        public ParkingRecordBuilder(Dictionary<Guid, ParkingZoneSettings> zoneSettings, Dictionary<string, CarRecord> watchListRecords)
        {
            _zoneSettings = zoneSettings;
            _watchListRecords = watchListRecords;
        }

        public ParkingZoneSnapshot BuildParkingRecords(IReadOnlyList<IArchiveEvent> events,
                                        DateTime to, TimeSpan minInterval, TimeSpan maxInterval, IReadOnlyList<int> directionFilterIds, bool isAggregateOverstay)
        {
            // Keyed by plate text only, so an entry and an exit pair up even when their ZoneId
            // differs.
            var inPlateTextEvents = new Dictionary<string, IArchiveEvent>();
            var outPlateTextEvents = new Dictionary<string, IArchiveEvent>();
            var resultEvents = new List<ParkedVehicle>();

            // An empty filter, a 0, or both -1 and 1 accept every kind of record. A 1 without -1
            // accepts only entries with no exit, and a -1 without 1 accepts only exits with no
            // entry. For example, the filter {1} sets only directionInOrInAndOut, so complete
            // in/out pairs are dropped.
            var directionInOrInOut = (directionFilterIds.Contains(-1) && directionFilterIds.Contains(1)) || directionFilterIds.Contains(0) || directionFilterIds.Count == 0;
            var directionInOrInAndOut = directionFilterIds.Contains(1) && !directionFilterIds.Contains(-1);
            var directionOutOrInAndOut = directionFilterIds.Contains(-1) && !directionFilterIds.Contains(1);
            foreach (var archiveEvent in events)
            {
                // Events of any other type are skipped, and so are directions other than In or
                // Out.
                if (archiveEvent.RawEvent is ParkingZoneStatusUpdatedEvent parkingZoneStatusUpdatedEvent)
                {
                    var plateText = parkingZoneStatusUpdatedEvent.PlateText;
                    var zoneSettings = _zoneSettings[parkingZoneStatusUpdatedEvent.ZoneId];
                    var carGroup = GetGroups(plateText);
                    var direction = (Directions)parkingZoneStatusUpdatedEvent.VehicleDirection;
                    if (direction == Directions.In)
                    {
                        // A second entry before any exit: the earlier entry is emitted with its
                        // own time as both entry and exit, and the new entry takes its place.
                        if (inPlateTextEvents.ContainsKey(plateText))
                        {
                            var prevEvent = (ParkingZoneStatusUpdatedEvent)inPlateTextEvents[plateText].RawEvent;
                            var newEvent = new ParkedVehicle(plateText, prevEvent.EventTime, prevEvent.EventTime, true, false, carGroup, zoneSettings, archiveEvent.ChannelId);
                            if (IsDurationExists(newEvent.GetDuration(), minInterval, maxInterval, isAggregateOverstay, zoneSettings) && (directionInOrInAndOut || directionInOrInOut))
                                resultEvents.Add(newEvent);
                            inPlateTextEvents[plateText] = archiveEvent;
                        }
                        else
                        {
                            inPlateTextEvents.Add(plateText, archiveEvent);
                        }
                    }
                    else if (direction == Directions.Out)
                    {
                        // An exit after an unmatched entry makes a record from the entry time to
                        // the exit time. It passes only the accept-all filter, and the entry is
                        // then cleared.
                        if (inPlateTextEvents.ContainsKey(plateText))
                        {
                            var prevEvent = (ParkingZoneStatusUpdatedEvent)inPlateTextEvents[plateText].RawEvent;
                            var newEvent = new ParkedVehicle(plateText, prevEvent.EventTime, parkingZoneStatusUpdatedEvent.EventTime, true, true, carGroup, zoneSettings, archiveEvent.ChannelId);
                            if (IsDurationExists(newEvent.GetDuration(), minInterval, maxInterval, isAggregateOverstay, zoneSettings) && directionInOrInOut)
                                resultEvents.Add(newEvent);
                            inPlateTextEvents.Remove(plateText);
                        }
                        else if (outPlateTextEvents.ContainsKey(plateText))
                        {
                            var prevEvent = (ParkingZoneStatusUpdatedEvent)outPlateTextEvents[plateText].RawEvent;
                            var newEvent = new ParkedVehicle(plateText, prevEvent.EventTime, prevEvent.EventTime, false, true, carGroup, zoneSettings, archiveEvent.ChannelId);
                            if (IsDurationExists(newEvent.GetDuration(), minInterval, maxInterval, isAggregateOverstay, zoneSettings) && (directionOutOrInAndOut || directionInOrInOut))
                                resultEvents.Add(newEvent);
                            outPlateTextEvents[plateText] = archiveEvent;
                        }
                        else
                        {
                            outPlateTextEvents.Add(plateText, archiveEvent);
                        }
                    }
                }
            }

            // Entries still open at the end are closed at the report end time `to`.
            foreach (var inEvent in inPlateTextEvents)
            {
                var prevEvent = (ParkingZoneStatusUpdatedEvent)inEvent.Value.RawEvent;
                var plateText = prevEvent.PlateText;
                var zoneSettings = _zoneSettings[prevEvent.ZoneId];
                var carGroup = GetGroups(plateText);
                var newEvent = new ParkedVehicle(plateText, prevEvent.EventTime, to, true, false, carGroup, zoneSettings, inEvent.Value.ChannelId);
                if (IsDurationExists(newEvent.GetDuration(), minInterval, maxInterval, isAggregateOverstay, zoneSettings) && (directionInOrInAndOut || directionInOrInOut))
                    resultEvents.Add(newEvent);
            }

            // Exits never matched by an entry are emitted with the exit time as both entry and
            // exit.
            foreach (var outEvent in outPlateTextEvents)
            {
                var prevEvent = (ParkingZoneStatusUpdatedEvent)outEvent.Value.RawEvent;
                var plateText = prevEvent.PlateText;
                var zoneSettings = _zoneSettings[prevEvent.ZoneId];
                var carGroup = GetGroups(plateText);
                var newEvent = new ParkedVehicle(plateText, prevEvent.EventTime, prevEvent.EventTime, false, true, carGroup, zoneSettings, outEvent.Value.ChannelId);
                if (IsDurationExists(newEvent.GetDuration(), minInterval, maxInterval, isAggregateOverstay, zoneSettings) && (directionOutOrInAndOut || directionInOrInOut))
                    resultEvents.Add(newEvent);
            }
            // List.Sort is not stable, so records with equal entry times may come out in any
            // order.
            resultEvents.Sort((x, y) => x.GetEntryTime().CompareTo(y.GetEntryTime()));
            return new ParkingZoneSnapshot(resultEvents, null);

        }

        /// <summary>
        /// Returns the plate's watch-list groups on an exact plate-text match, or an empty list
        /// when the plate is not on the watch list.
        /// </summary>
        private IReadOnlyList<CarGroup> GetGroups(string text)
        {
            var groupsResult = new List<CarGroup>();
            if (_watchListRecords.ContainsKey(text))
            {
               groupsResult = _watchListRecords[text].Groups;
            }
            return groupsResult;
        }

        /// <summary>
        /// Each bound is off when its interval is zero, and a nonzero maximum also rejects zero
        /// durations. Example: minInterval 10 min, maxInterval 0, aggregation on,
        /// MaxAllowedTimeMinutes 60. A 61-minute stay passes, while a 60-minute stay fails the
        /// strict overstay test.
        /// </summary>
        private bool IsDurationExists(TimeSpan duration, TimeSpan minInterval, TimeSpan maxInterval, bool aggregateOverstay, ParkingZoneSettings settings)
        {
            var less = minInterval.TotalMinutes == 0 || duration >= minInterval;
            var moreN = maxInterval.TotalMinutes == 0 || (duration <= maxInterval && duration > TimeSpan.Zero);
            var overstay = !aggregateOverstay || (duration != TimeSpan.Zero && duration.TotalMinutes > settings.MaxAllowedTimeMinutes);
            return less && moreN && overstay;
        }
    }
}
