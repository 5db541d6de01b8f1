/*
 * Builds per-zone activity timelines for a report range. OccupancyRequest collects the distinct Id
 * values of the chosen ZoneCards. BuildOccupancy reads the archive for each of those ids and feeds
 * matching events into the ZoneTimeline objects held by the ActivityDataSet. BuildPoints then
 * turns each timeline's periods into step-chart points. Sample times and report bounds are both
 * converted to local time, so they are compared on the same clock.
 */
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using CommonTools.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using Archiving2;
using ActivityReporting;
using static ActivityReporting.ZoneOccupancyBuilder;
using ActivityMonitoring.Common;
using OfficeOpenXml;
using OfficeOpenXml.Style;

namespace ActivityReporting
{
    public class ZoneOccupancyBuilder
    {
        /// <summary>
        /// Channels are processed one after another. Within a channel, events reach the timelines
        /// in the order the archive returns them. onProgress is invoked once per page request,
        /// before that query runs.
        /// </summary>
        public static ActivityDataSet BuildOccupancy(OccupancyRequest request, ArchiveQueryService service, Action onProgress = null)
        {
            var startTime = request.StartTime;
            var endTime = request.EndTime;
            var zones = request.Zones;
            var channelIds = request.ZoneIds;

            var dataSet = new ActivityDataSet(zones, startTime, endTime);

            foreach (var channelId in channelIds)
            {
                var cameras = new List<Guid> { channelId };
                var from = startTime;

                // Pages through the archive. Each query starts at the time of the last event seen,
                // and the loop stops on the first page that does not hold exactly 1000 events,
                // including an empty page.
                while (true)
                {
                    var query = new ArchiveQuery(
                                GuidListFilter.TmrJBNycErW(cameras),
                                               typeof(ActivityMonitoringReportEvent).GUID,
                                               SelectedItems<EventCategories>.CreateAll(),
                                               from, endTime, true, 0, 1000,
                                               null, null,
                                               true);

                    onProgress?.Invoke();

                    var events = service.Lpx5b3xTBem(query).Events;
                    foreach (var archiveEvent in events)
                    {
                        var activity = (ActivityMonitoringReportEvent)archiveEvent.RawEvent;
                        // Events whose zone is not registered under this channel in the data set
                        // are skipped, but they still move the paging start time forward.
                        if (dataSet.periodsByChannel[channelId].ContainsKey(activity.ZoneId))
                        {
                            var sample = new ZoneSample
                            {
                                Time = activity.EventTime.ToLocalTime(),
                                ZoneActivity = (Activity)activity.ZoneActivity
                            };

                            dataSet.periodsByChannel[channelId][activity.ZoneId].Samples.Add(sample);
                            dataSet.periodsByChannel[channelId][activity.ZoneId].UpdateSegments();
                        }

                        from = activity.EventTime;
                    }

                    if (events.Count() != 1000)
                    {
                        break;
                    }
                }
            }

            BuildPoints(dataSet);

            return dataSet;
        }

        /// <summary>
        /// Gives every zone timeline, counted across all channels in dictionary order, its own pair
        /// of chart levels: index*2 means no activity and index*2+1 means activity. For example,
        /// the third zone draws between 4 and 5. Points are cleared first, so a repeated call
        /// rebuilds them.
        /// </summary>
        private static void BuildPoints(ActivityDataSet dataSet)
        {
            var start = dataSet.ReportStart.ToLocalTime();
            var end = dataSet.ReportEnd.ToLocalTime();

            int index = 0;
            foreach (var channelId in dataSet.periodsByChannel.Keys)
            {
                foreach (var zoneId in dataSet.periodsByChannel[channelId].Keys)
                {
                    var timeline = dataSet.periodsByChannel[channelId][zoneId];
                    timeline.Points.Clear();
                    // Baseline points cover the time before the first period, but only if it
                    // starts more than 1 s after the report start. They also cover the time after
                    // the last period. A zone with no periods gets a flat baseline from start to
                    // end.
                    if (timeline.Segments.Count > 0)
                    {
                        var first = timeline.Segments[0];
                        var gap = first.StartTime - start;
                        if (gap.TotalSeconds > 1)
                        {
                            timeline.Points.Add(new KeyValuePair<DateTime, int>(start, index * 2));
                            timeline.Points.Add(new KeyValuePair<DateTime, int>(first.StartTime, index * 2));
                        }

                        var last = timeline.Segments.Last();
                        gap = end - last.EndTime;
                        if (gap.TotalSeconds > 0)
                        {
                            // last.EndTime + gap equals end, so both points here fall on the
                            // report end.
                            timeline.Points.Add(new KeyValuePair<DateTime, int>(last.EndTime + gap, index * 2));
                            timeline.Points.Add(new KeyValuePair<DateTime, int>(end, index * 2));
                        }
                    }
                    else
                    {
                        timeline.Points.Add(new KeyValuePair<DateTime, int>(start, index * 2));
                        timeline.Points.Add(new KeyValuePair<DateTime, int>(end, index * 2));
                    }

                    // Each period becomes a step. The line sits at baseline at its start, rises to
                    // the active level 1 ms later, stays there until 1 s after its end, and drops
                    // back 1 ms after that. Any point past the report end is dropped. Example at
                    // levels 4/5 for a period 10:00:00–10:00:30: (10:00:00,4), (10:00:00.001,5),
                    // (10:00:31,5), (10:00:31.001,4). These points follow the baseline points in
                    // the list rather than being sorted by time.
                    foreach (var segment in timeline.Segments)
                    {
                        var time = segment.StartTime;
                        if (time <= end)
                        {
                            timeline.Points.Add(new KeyValuePair<DateTime, int>(time, index * 2));
                        };
                        time = segment.StartTime + new TimeSpan(0, 0, 0, 0, 1);
                        if (time <= end)
                        {
                            timeline.Points.Add(new KeyValuePair<DateTime, int>(time, 1 + index * 2));
                        };
                        time = segment.EndTime + new TimeSpan(0, 0, 0, 1);
                        if (time <= end)
                        {
                            timeline.Points.Add(new KeyValuePair<DateTime, int>(time, 1 + index * 2));
                        };
                        time = segment.EndTime + new TimeSpan(0, 0, 0, 1, 1);
                        if (time <= end)
                        {
                            timeline.Points.Add(new KeyValuePair<DateTime, int>(time, index * 2));
                        };
                    }

                    index++;
                }
            }
        }
    }

    /// <summary>
    /// Values are set only by the constructor. Id is the value OccupancyRequest collects into
    /// ZoneIds.
    /// </summary>
    public class ZoneCard : IZoneEntity, INamedEntity
    {
        private string name;
        private Guid id;
        private Guid zoneId;

        public string Name
        {
            get => name;
            private set => name = value;
        }

        public Guid Id
        {
            get => id;
            private set => id = value;
        }

        public Guid ZoneId
        {
            get => zoneId;
            private set => zoneId = value;
        }

        public ZoneCard(string name, Guid id, Guid zoneId)
        {
            Name = name;
            Id = id;

            ZoneId = zoneId;
        }
    }

    /// <summary>
    /// ZoneIds holds each distinct ZoneCard.Id once, in first-seen order. BuildOccupancy queries
    /// the archive once per entry, so duplicate cards do not cause repeated reads.
    /// </summary>
    public class OccupancyRequest
    {
        public readonly DateTime StartTime;
        public readonly DateTime EndTime;
        public readonly List<ZoneCard> Zones;
        // Идентификаторы просматриваемых камер
        public readonly List<Guid> ZoneIds;

        public OccupancyRequest(DateTime startTime, DateTime endTime, List<ZoneCard> zones)
        {
            Zones = zones;
            StartTime = startTime;
            EndTime = endTime;

            ZoneIds = new List<Guid>();
            // A null zones list throws here, since foreach needs an instance.
            foreach (var zone in zones)
            {
                if (!ZoneIds.Contains(zone.Id))
                {
                    ZoneIds.Add(zone.Id);
                }
            }
        }
    }
}
