/*
 * Turns a list of parking-zone status events into report data in three independent passes. The
 * chart pass splits each zone's events into consecutive runs sharing one window of the chosen
 * step, counts count rises and non-rises inside each run, then merges runs of different zones that
 * cover the same window. The table pass emits one row per event with zone name and plate groups
 * from the constructor dictionaries. The workload pass cuts the whole range at step boundaries,
 * keeps each zone's highest count per cell and sums the zones. All passes read events in list
 * order, so the list is expected to be sorted by time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlateRecognition.Common;
using PlateRecognition.Events;
using PlateRecognition.Report.Parking.Counting;
using PlateRecognition.Settings;
using Gardalor.RealTimeFrameProviding;
using AutoVPRSPlugin.Core.Events;

namespace PlateExport
{
    public class CountingReportGenerator
    {
        /// <summary>
        /// Maps zone id to settings; only ZoneName is read, and an event whose zone id is missing
        /// makes the indexer throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<Guid, ParkingZoneSettings> _zones;
        /// <summary>
        /// Maps plate text to its CarRecord; a plate not present gets an empty group list in the
        /// table rows.
        /// </summary>
        private readonly Dictionary<string, CarRecord> _uniqueGroupPlates;
        
        public CountingReportGenerator(Dictionary<Guid, ParkingZoneSettings> zones, Dictionary<string, CarRecord> uniqueGroupPlates)
        {
            _zones = zones;
            _uniqueGroupPlates = uniqueGroupPlates;
        }

        public CountingReport GetData(IReadOnlyList<IArchiveEvent> events, ChartStep chartStep)
        {
            var chartDataByZone = GetDataForCharts(events, chartStep);
            var tableData = GetDataForTable(events);
            var countPerCell = GetDataForWorkloadCharts(events, chartStep);
            return new CountingReport(chartDataByZone, tableData, countPerCell);
        }

        private IReadOnlyList<ChartBucket> GetDataForCharts(IReadOnlyList<IArchiveEvent> events, ChartStep chartStep)
        {
            // The explicit cast means any raw event of another type throws InvalidCastException
            // here, before the table and workload passes that skip such events. GroupBy keeps each
            // zone's events in their list order, which the per-zone run splitting relies on.
            var eventsByZone = events
                .Select(av => (ParkingZoneStatusUpdatedEvent)av.RawEvent)
                .GroupBy(ev => ev.ZoneId)
                .ToDictionary(g => g.Key, g => g);

            // Keyed by ChartBucket.GetHashCode, which uses only start and end, so buckets of
            // different zones that share a window land on the same entry.
            var chartDataByZone = new Dictionary<int, ChartBucket>();

            foreach (var zoneId in eventsByZone.Keys)
            {
                var dataForChartsThisZone = GetDataForCharts(chartStep, zoneId, eventsByZone);
                foreach (var chartData in dataForChartsThisZone)
                {
                    var hash = chartData.GetHashCode();
                    if (chartDataByZone.ContainsKey(hash))
                    {
                        var oldChartData = chartDataByZone[hash];
                        // Merging keeps the first bucket's window, appends the zone names and adds
                        // the counts, so a window seen in zones A and B becomes one bucket listing
                        // A and B with summed incoming and outgoing.
                        var resultZones = oldChartData.Zones().Concat(chartData.Zones()).ToList();
                        var newChartData = new ChartBucket(oldChartData.StartDateTime(), oldChartData.EndDateTime(), 
                            resultZones, oldChartData.Incoming() + chartData.Incoming(), oldChartData.Outgoing() + chartData.Outgoing());
                        chartDataByZone[hash] = newChartData;
                    }
                    else
                    {
                        chartDataByZone.Add(hash, chartData);
                    }
                }
            }

            return chartDataByZone.Values.ToList();
        }

        private IReadOnlyList<ChartBucket> GetDataForCharts(ChartStep chartStep, Guid zoneId, Dictionary<Guid, IGrouping<Guid, ParkingZoneStatusUpdatedEvent>> eventsByZone)
        {
            var zoneName = _zones[zoneId].ZoneName;
            var events = eventsByZone[zoneId].ToList();

            Dictionary<int, List<ParkingZoneStatusUpdatedEvent>> eventsCellDictionary;
            Dictionary<int, DateTime> cellTimeDictionary;
            Func<DateTime, DateTime> getCellEndTime;
            // Each step supplies a same-window test for two consecutive event times, a truncation
            // giving the window start from a run's first event, and a window end derived from that
            // start. For TenMinutes, an event at 12:34:56 gives a window 12:30:00 to 12:40:00.
            switch (chartStep)
            {
                case ChartStep.Minute:
                    var timeIntervalForMinute = TimeSpan.FromMinutes(1);
                    getCellEndTime = timeStart => timeStart + timeIntervalForMinute;
                    // The minute field alone would join 12:05:30 and 13:05:10, so the gap must
                    // also be under one step; the ten-minute, hour and day steps pair field and
                    // gap the same way.
                    GroupEventsInCells(events, (time1, time2) =>
                        time1.Minute == time2.Minute && time2 - time1 < timeIntervalForMinute, time =>
                        new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0, time.Kind), 
                        out eventsCellDictionary, out cellTimeDictionary);
                    break;
                case ChartStep.TenMinutes:
                    var timeIntervalForTenMinutes = TimeSpan.FromMinutes(10);
                    getCellEndTime = timeStart => timeStart + timeIntervalForTenMinutes;
                    GroupEventsInCells(events, (time1, time2) =>
                        time1.Minute / 10 == time2.Minute / 10 && time2 - time1 < timeIntervalForTenMinutes, time =>
                        new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute / 10 * 10, 0, time.Kind),
                        out eventsCellDictionary, out cellTimeDictionary);
                    break;
                case ChartStep.Hour:
                    var timeIntervalForHour = TimeSpan.FromHours(1);
                    getCellEndTime = timeStart => timeStart + timeIntervalForHour;
                    GroupEventsInCells(events, (time1, time2) =>
                        time1.Hour == time2.Hour && time2 - time1 < timeIntervalForHour, time =>
                        new DateTime(time.Year, time.Month, time.Day, time.Hour, 0, 0, time.Kind),
                        out eventsCellDictionary, out cellTimeDictionary);
                    break;
                case ChartStep.Day:
                    var timeIntervalForDay = TimeSpan.FromDays(1);
                    getCellEndTime = timeStart => timeStart + timeIntervalForDay;
                    GroupEventsInCells(events, (time1, time2) =>
                            time1.Day == time2.Day && time2 - time1 < timeIntervalForDay,
                        time => new DateTime(time.Year, time.Month, time.Day, 0, 0, 0, time.Kind), 
                        out eventsCellDictionary, out cellTimeDictionary);
                    break;
                case ChartStep.Month:
                    // AddMonths copes with month lengths, so a window starting 1 February ends 1
                    // March; the same-window test compares month and year with no gap check.
                    getCellEndTime = timeStart => timeStart.AddMonths(1);
                    GroupEventsInCells(events, (time1, time2) =>
                            time1.Month == time2.Month && time1.Year == time2.Year,
                        time => new DateTime(time.Year, time.Month, 1, 0, 0, 0, time.Kind),
                        out eventsCellDictionary, out cellTimeDictionary);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(chartStep), chartStep,
                        "unknown chart step in CountingReport data generator");
            }

            var result = new List<ChartBucket>();
            foreach (var pair in eventsCellDictionary)
            {
                var cellEvents = pair.Value;
                var incoming = 0;
                var outgoing = 0;
                // Compares each event with the next one in the same run: a higher count is
                // incoming, an equal or lower count is outgoing. Counts 3, 4, 4, 2 give one
                // incoming and two outgoing; a single-event run gives zero for both, and changes
                // between runs are not counted.
                for (var i = 0; i < cellEvents.Count - 1; i++)
                {
                    if (cellEvents[i].CurrentCount < cellEvents[i + 1].CurrentCount)
                    {
                        incoming++;
                    }
                    else
                    {
                        outgoing++;
                    }
                }

                var cellStartTime = cellTimeDictionary[pair.Key];
                // The end comes from the step, not the last event, so a run holding one event at
                // 12:34 with Hour step still spans 12:00 to 13:00.
                var cellEndTime = getCellEndTime(cellStartTime);
                
                var data = new ChartBucket(cellStartTime, cellEndTime, new List<string> {zoneName}, incoming, outgoing);
                result.Add(data);
            }
            return result;
        }

        /// <summary>
        /// Splits a time-ordered list into consecutive cells keyed 0, 1, 2 and so on. Every
        /// event, including the last, is added to a cell.
        /// </summary>
        private static void GroupEventsInCells(List<ParkingZoneStatusUpdatedEvent> events, Func<DateTime, DateTime, bool> IsSameCell, 
            Func<DateTime, DateTime> GetCellStartTime, out Dictionary<int, List<ParkingZoneStatusUpdatedEvent>> eventsCellDictionary, out Dictionary<int, DateTime> cellTimeDictionary)
        {
            eventsCellDictionary = new Dictionary<int, List<ParkingZoneStatusUpdatedEvent>>();
            cellTimeDictionary = new Dictionary<int, DateTime>();
            var currentKey = 0;
            for (var i = 0; i < events.Count; i++)
            {
                // A key is opened on the first event that reaches it, and that event's truncated
                // time becomes the cell start; an empty list produces no cells.
                if (!eventsCellDictionary.ContainsKey(currentKey))
                {
                    var time = events[i].EventTime;
                    var cellStartTime = GetCellStartTime(time);
                    cellTimeDictionary.Add(currentKey, cellStartTime);
                    eventsCellDictionary.Add(currentKey, new List<ParkingZoneStatusUpdatedEvent>());
                }
                eventsCellDictionary[currentKey].Add(events[i]);
                // The split is decided between neighbours only, so an event that falls back into
                // an earlier window after a different one starts a new cell instead of rejoining
                // the old one.
                if (i + 1 < events.Count && !IsSameCell(events[i].EventTime, events[i + 1].EventTime))
                {
                    currentKey++;
                }
            }
        }

        private IReadOnlyList<ZoneActivityRow> GetDataForTable(IReadOnlyList<IArchiveEvent> events)
        {
            var resultTableData = new List<ZoneActivityRow>();
            foreach (var av in events)
            {
                // A type test rather than a cast, so events of other types are skipped here; rows
                // keep the input order.
                var ev = av.RawEvent as ParkingZoneStatusUpdatedEvent;
                if (ev != null)
                {
                    var time = ev.EventTime;
                    var zoneName = _zones[ev.ZoneId].ZoneName;
                    var count = ev.CurrentCount;
                    var text = ev.PlateText;
                    var groups = GetGroupsNameByPlate(text);
                    var direction = (Directions) ev.VehicleDirection;
                    var data = new ZoneActivityRow(time, zoneName, count, text, groups, direction);
                    resultTableData.Add(data);
                }
            }
            return resultTableData;
        }

        /// <summary>
        /// Returns the record's own Groups list when the plate is known and a new empty list
        /// otherwise; a null plate makes Dictionary.ContainsKey throw ArgumentNullException.
        /// </summary>
        private IReadOnlyList<CarGroup> GetGroupsNameByPlate(string plate)
        {
            var resultGroupNames = new List<CarGroup>();
            if (_uniqueGroupPlates.ContainsKey(plate))
            {
                resultGroupNames = _uniqueGroupPlates[plate].Groups;
            }
            return resultGroupNames;
        }

        /// <summary>
        /// No events give an empty list and one event gives a single sample with its own time and
        /// count. Otherwise each sample is labelled with the upper boundary of its cell, not the
        /// cell's start.
        /// </summary>
        private static IReadOnlyList<OccupancySample> GetDataForWorkloadCharts(IReadOnlyList<IArchiveEvent> events, ChartStep chartStep)
        {
            if (events.Count == 0)
            {
                return new List<OccupancySample>();
            }

            if (events.Count < 2)
            {
                // Cast without a type check, so a single event of another type throws
                // InvalidCastException here, unlike the multi-event path.
                var eventsCount = (ParkingZoneStatusUpdatedEvent) events[0].RawEvent;
                var time = eventsCount.EventTime;
                var count = eventsCount.CurrentCount;
                var periodCountingCellOfTotalCounts = new OccupancySample(time, count);
                return new List<OccupancySample> { periodCountingCellOfTotalCounts };
            }
            
            var start = events[0].RawEvent.EventTime;
            var end = events.Last().RawEvent.EventTime;
            // Start and end come from the first and last list entries, so only a time-ordered list
            // lets them bound every event.
            var times = CreateCellStartTimes(start, end, chartStep);

            var currentCellIndex = 0;
            // Cell 0 exists from the start to collect events before the first boundary; later
            // cells appear only when an event moves the index, so indices with no events stay
            // absent.
            var zoneCountCells = new Dictionary<int, Dictionary<Guid, int>>
                {{currentCellIndex, new Dictionary<Guid, int>()}};    
            var zoneIds = new HashSet<Guid>();
            for (var k = 0; k < events.Count; k++)
            {
                var rawEvent = events[k].RawEvent;
                if (rawEvent is ParkingZoneStatusUpdatedEvent countingEvent)
                {
                    var eventTime = countingEvent.EventTime;
                    var zoneId = countingEvent.ZoneId;
                    var count = countingEvent.CurrentCount;
                    zoneIds.Add(zoneId);
                    // Once an event reaches the current boundary, the cell index jumps to the
                    // first boundary later than the event. When none is later, as for an event
                    // exactly at the final time, the last boundary is used.
                    if (eventTime >= times[currentCellIndex] && currentCellIndex < times.Count - 1)
                    {
                        var nextCellIndex = times.FindIndex(cellTime => cellTime > eventTime);
                        currentCellIndex = nextCellIndex < 0 ? times.Count - 1 : nextCellIndex;
                        zoneCountCells.Add(currentCellIndex, new Dictionary<Guid, int>());
                    }

                    // Within one cell a zone contributes its highest reported count, e.g. counts
                    // 5, 6, 4 in one cell yield 6.
                    if (zoneCountCells[currentCellIndex].ContainsKey(zoneId))
                    {
                        zoneCountCells[currentCellIndex][zoneId] = Math.Max(zoneCountCells[currentCellIndex][zoneId], count);
                    }
                    else
                    {
                        zoneCountCells[currentCellIndex].Add(zoneId, count);
                    }
                }
            }

            var result = new List<OccupancySample>();
            // Only indices up to the last reached cell are visited and absent ones are skipped, so
            // a step with no events produces no sample.
            for (var i = 0; i <= currentCellIndex; i++)
            {
                if (zoneCountCells.ContainsKey(i))
                {
                    var cellZonesCounts = zoneCountCells[i];
                    var totalSum = 0;
                    foreach (var zoneId in zoneIds)
                    {
                        if (cellZonesCounts.ContainsKey(zoneId))
                        {
                            totalSum += cellZonesCounts[zoneId];
                        }
                        else
                        {
                            // A zone silent in this cell adds its value from the nearest earlier
                            // cell, or the nearest later one. Hour step, A=5 at 12:34, A=6 at
                            // 12:50, B=2 at 13:20, A=4 at 14:10: samples 13:00 is 8 (6 plus B's
                            // later 2), 14:00 is 8, 15:00 is 6.
                            totalSum += GetPreviousExistValue(zoneCountCells, i, zoneId);
                        }
                    }

                    var cell = new OccupancySample(times[i], totalSum);
                    result.Add(cell);
                }
            }
            return result;
        }

        /// <summary>
        /// Searches backward from the cell before iteratedCell, then forward up to the highest cell
        /// index, returning the first value found for the zone; it throws if no cell holds one.
        /// </summary>
        private static int GetPreviousExistValue(Dictionary<int, Dictionary<Guid, int>> zoneCountCells, int iteratedCell, Guid zoneId)
        {
            for (var i = iteratedCell - 1; i >= 0; i--)
            {
                if (zoneCountCells.ContainsKey(i))
                {
                    var dict = zoneCountCells[i];
                    if (dict.ContainsKey(zoneId))
                    {
                        var result = dict[zoneId];
                        return result;
                    }
                }
            }

            var lastIndex = zoneCountCells.Keys.Max();
            for (var i = iteratedCell + 1; i <= lastIndex; i++)
            {
                if (zoneCountCells.ContainsKey(i))
                {
                    var dict = zoneCountCells[i];
                    if (dict.ContainsKey(zoneId))
                    {
                        return dict[zoneId];
                    }
                }
            }

            throw new ArgumentOutOfRangeException(nameof(zoneId), "Could not find values for zone in any cell");
        }

        /// <summary>
        /// Each loop truncates the current time to its window start and adds one step, stopping at
        /// the first boundary not before end; end itself is then appended. Hour with start 12:34
        /// and end 14:10 gives 13:00, 14:00, 15:00, 14:10, so the list has at least two entries and
        /// never holds the start's own window start.
        /// </summary>
        private static List<DateTime> CreateCellStartTimes(DateTime start, DateTime end, ChartStep chartStep)
        {
            var cellStartTimes = new List<DateTime>();
            var time = start;
            do
            {
                switch (chartStep)
                {
                    case ChartStep.Minute:
                        var timeChanged = new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, 0, time.Kind);
                        time = timeChanged.AddMinutes(1);
                        break;
                    case ChartStep.TenMinutes:
                        var startTimeForTenMinutes =
                            new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute / 10 * 10, 0,
                                time.Kind);
                        time = startTimeForTenMinutes.AddMinutes(10);
                        break;
                    case ChartStep.Hour:
                        var startTimeForHour =
                            new DateTime(time.Year, time.Month, time.Day, time.Hour, 0, 0, time.Kind);
                        time = startTimeForHour.AddHours(1);
                        break;
                    case ChartStep.Day:
                        var startTimeForDay =
                            new DateTime(time.Year, time.Month, time.Day, 0, 0, 0, time.Kind);
                        time = startTimeForDay.AddDays(1);
                        break;
                    case ChartStep.Month:
                        var startTimeForMonth =
                            new DateTime(time.Year, time.Month, 1, 0, 0, 0, time.Kind);
                        time = startTimeForMonth.AddMonths(1);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(nameof(chartStep), chartStep,
                            "unknown chart step in CountingReport data generator");
                }

                cellStartTimes.Add(time);
            } while (time < end);
            
            cellStartTimes.Add(end);
            return cellStartTimes;
        }
    }
}
