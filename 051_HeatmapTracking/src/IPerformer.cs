/*
 * Turns per-frame regions into tracked trajectories and in/out people counts, and keeps supporting
 * state for counting zones. PeopleCountingTracker implements ITrackingProcessor: it converts each
 * frame's regions into normalized detections for a TrackerEngine, sums in/out counters from
 * finished trajectories, and sends trajectory and other events through the supplied delegate only
 * when more than 500 ms have passed since the last send. ZoneRegistry is a lock-guarded store of
 * zones keyed by ZoneId, each paired with its own ZoneCounter. IntervalGate decides when a
 * periodic action is due. PeopleCountingQuery reads the last stored in/out counts for a channel
 * from the event archive and returns them as a CountPair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Gardalor.Analysis.TrackerNS;
using CommonTools.Algorithms.Tracking;
using PluginContracts;
using Tracking.Common.Events;

namespace HeatmapTracking
{
    internal interface ITrackingProcessor
    {
        /// <summary>
        /// Feeds one frame to the tracker and returns the counts from trajectories that finished
        /// during this call.
        /// </summary>
        TrackingResult Track(AnalysisContext p0, FrameSource p1);

        /// <summary>
        /// Re-reads alert settings so that later events use the current direction.
        /// </summary>
        void ProcessAlerts(ChannelSettings p0);
    }

    public struct TrackingResult
    {
        /// <summary>
        /// Sums over every finished trajectory in one Track call, not a running total.
        /// </summary>
        public long InCount;
        public long OutCount;
        public Size FrameSize;
    }

    internal class PeopleCountingTracker : ITrackingProcessor
    {
        /// <summary>
        /// Uses only the first alert, so p.Alerts needs at least one entry; the tracker is seeded
        /// with the smallest svdJ7ZK5Adh and vbwJ7eGwduP values over all areas of s.bgNJV8U245m.
        /// </summary>
        public PeopleCountingTracker(ChannelSettings p, Gardalor.Action_.GenerateEventDelegate q, ReportContext r, FrameContext s)
        {
            var alert = p.Alerts[0];

            var objects = s.bgNJV8U245m.Areas;

            var minX = objects.Select(z => z.svdJ7ZK5Adh()).Min();
            var minY = objects.Select(z => z.vbwJ7eGwduP()).Min();

            tracker = new TrackerEngine(false, r.CrD57UxqY24(), minX, minY);
            eventBuilder = new TrajectoryEventBuilder(alert);
            generateEvent = q;
        }

        /// <summary>
        /// Detections must be pushed before results are collected, so that trajectories ending in
        /// this frame are already finished when they are read.
        /// </summary>
        public TrackingResult Track(AnalysisContext p, FrameSource q)
        {
            UpdateDetections(p, q);
            return CollectResults(p.bVgJBiyYhJW());
        }

        public void ProcessAlerts(ChannelSettings p)
        {
            var alert = p.Alerts[0];
            eventBuilder.UpdateDirection(alert);
        }

        private void UpdateDetections(AnalysisContext p, FrameSource q)
        {
            // A null frame adds no detections, but CollectResults still runs, so pending finished
            // trajectories are still counted.
            if (q == null)
                return;

            var detections = new List<Detection>();

            for (var i = 0;
                i < q.RegionCount();
                i++)
            {
                var rect = q.Regions[i].GetCellBox();

                // Dividing by the column and row counts scales the box to a fraction of the grid;
                // with floating-point coordinates, Left 4 over 8 columns gives 0.5.
                var left = (float) (rect.Left / q.ColumnCount());
                var top = (float) (rect.Top / q.RowCount());
                var width = (float) (rect.Width / q.ColumnCount());
                var height = (float) (rect.Height / q.RowCount());

                // Every region becomes a detection with an empty label and confidence 1.
                var detection = new Detection(left, top, width, height, "", 1f);
                detections.Add(detection);
            }

            tracker.ProcessDetections(p, detections, null);
        }

        private TrackingResult CollectResults(DateTime p)
        {
            var result = new TrackingResult();

            var sendTracks = false;

            // lastEventTime starts at DateTime's default, so the first call always sends. Example:
            // a send at t=0 ms blocks the call at 400 ms (400 is not above 500) and allows the one
            // at 600 ms, which becomes the new reference time.
            if (p - lastEventTime > TimeSpan.FromMilliseconds(500))
            {
                lastEventTime = p;
                sendTracks = true;
            }

            if (sendTracks)
            {
                foreach (var trajectory in tracker.GetRunningTrajectories())
                {
                    // Each trajectory is thinned twice, first against a 0.01 region around the
                    // previous point and then by the default thinning, before it is sent.
                    var trackEvent = new TrackResolveEvent(trajectory.GetThinnedOutTrajectoryByPreviousPointRegion(0.01)
                        .GetThinnedOutTrajectory());

                    generateEvent(trackEvent, false);
                }
            }

            // Finished trajectories are counted on every call, whether or not this is a send
            // cycle.
            foreach (var trajectory in tracker.TakeFinishedTrajectories())
            {
                if (sendTracks)
                {
                    var trackEvent = new TrackResolveEvent(trajectory.GetThinnedOutTrajectoryByPreviousPointRegion(0.01)
                        .GetThinnedOutTrajectory());

                    generateEvent(trackEvent, false);
                }

                foreach (var rawEvent in eventBuilder.BuildRawEvents(trajectory))
                {
                    switch (rawEvent)
                    {
                        // Counter events are added to the result and never forwarded through the
                        // delegate.
                        case CountersUpdatedEvent counters:
                            result.InCount += counters.InCount;
                            result.OutCount += counters.OutCount;
                            break;

                        default:
                            // Other events from finished trajectories are forwarded only on a send
                            // cycle.
                            if (sendTracks) generateEvent?.Invoke(rawEvent, false);
                            break;
                    }
                }
            }

            return result;
        }

        private readonly TrackerEngine tracker;
        private readonly TrajectoryEventBuilder eventBuilder;
        private readonly Gardalor.Action_.GenerateEventDelegate generateEvent;
        private DateTime lastEventTime;
    }

    internal sealed class ZoneRegistry
    {
        private static readonly Lazy<ZoneRegistry> instance = new Lazy<ZoneRegistry>(() => new ZoneRegistry());

        private readonly List<Gardalor.Analysis.TrackerNS.PeopleCountingZone> zones;
        private readonly Dictionary<Guid, ZoneCounter> counters;
        private readonly object syncRoot;

        public ZoneRegistry()
        {
            zones = new List<Gardalor.Analysis.TrackerNS.PeopleCountingZone>();
            counters = new Dictionary<Guid, ZoneCounter>();

            syncRoot = new object();
        }

        public static ZoneRegistry Instance()
        {
            return instance.Value;
        }

        /// <summary>
        /// Matches zones by ZoneId: ids missing from p lose their zone and counter, ids present in
        /// both get p's instance in place of the stored one (moved to the end of the list), and new
        /// ids get a copy plus a fresh counter. An id repeated among new zones makes counters.Add
        /// throw after both copies were already added.
        /// </summary>
        public void UpdateZones(IReadOnlyList<Gardalor.Analysis.TrackerNS.PeopleCountingZone> p)
        {
            lock (syncRoot)
            {
                var incomingIds = p.Select(z => z.ZoneId).ToList();
                var currentIds = zones.Select(z => z.ZoneId).ToList();

                var removedIds = currentIds.Where(id => !incomingIds.Contains(id)).ToList();
                var addedIds = incomingIds.Where(id => !currentIds.Contains(id)).ToList();

                if (removedIds.Count > 0)
                {
                    foreach (var id in removedIds)
                        counters.Remove(id);

                    zones.RemoveAll(z => removedIds.Contains(z.ZoneId));
                }

                // The last two filters only exclude ids already ruled out by the id lists, so this
                // loop visits exactly the zones kept from the previous call.
                foreach (var existing in zones
                    .Where(z => incomingIds.Contains(z.ZoneId))
                    .Where(z => !addedIds.Contains(z.ZoneId))
                    .Where(z => !removedIds.Contains(z.ZoneId))
                    .ToList())
                {
                    var updated = p.FirstOrDefault(z => z.ZoneId == existing.ZoneId);

                    if (updated == null)
                        continue;

                    zones.Remove(existing);
                    zones.Add(updated);
                }

                if (addedIds.Count > 0)
                {
                    var added = p.Where(z => addedIds.Contains(z.ZoneId)).Select(z => new Gardalor.Analysis.TrackerNS.PeopleCountingZone(z));
                    zones.AddRange(added);

                    foreach (var id in addedIds)
                        counters.Add(id, new ZoneCounter());
                }
            }
        }

        /// <summary>
        /// Returns a new list, but the zone objects in it are the ones stored here.
        /// </summary>
        public List<Gardalor.Analysis.TrackerNS.PeopleCountingZone> GetZonesForChannel(Guid p)
        {
            lock (syncRoot)
                return zones.Where(z => z.AttachedChannels.Contains(p)).ToList();
        }

        /// <summary>
        /// Unknown zone ids are ignored; the changed flag is left as it is.
        /// </summary>
        public void SetCount(Guid p, long q)
        {
            lock (syncRoot)
            {
                var zone = zones.FirstOrDefault(z => z.ZoneId == p);

                if (zone == null)
                    return;

                counters[zone.ZoneId].SetCount(q);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown id; the counter object returned is shared and
        /// is read or written outside the lock.
        /// </summary>
        public ZoneCounter GetZoneCounter(Guid p)
        {
            lock (syncRoot)
                return counters[p];
        }
    }

    /// <summary>
    /// Holds a count and a changed flag that are set independently; SetCount never touches the
    /// flag.
    /// </summary>
    internal class ZoneCounter
    {
        public long GetCount()
        {
            return count;
        }

        public void SetCount(long p)
        {
            count = p;
        }

        public bool GetChanged()
        {
            return changed;
        }

        public void SetChanged(bool p)
        {
            changed = p;
        }

        public ZoneCounter()
        {
            SetCount(0);
            SetChanged(false);
        }

        private long count;
        private bool changed;
    }

    internal sealed class IntervalGate
    {
        readonly DateTime start;
        readonly TimeSpan interval;

        DateTime lastTime;
        bool hasFired;

        /// <summary>
        /// Setting lastTime one interval before the start makes IsDue(p) true at once: start 12:00
        /// with a 5-minute interval gives lastTime 11:55, so IsDue(12:00) holds.
        /// </summary>
        public IntervalGate(DateTime p, TimeSpan q)
        {
            start = p;

            lastTime = p - q;
            interval = q;
        }

        /// <summary>
        /// Reports due without advancing lastTime, so it stays due until Reschedule is called. A
        /// time earlier than lastTime is never due, and a zero interval fires only once.
        /// </summary>
        public bool IsDue(DateTime p)
        {
            if (lastTime > p)
                return false;

            if (hasFired && interval.Equals(TimeSpan.Zero))
                return false;

            var due = lastTime + interval <= p;

            hasFired |= due;

            return due;
        }

        public void Reschedule(DateTime p)
        {
            lastTime = p;
        }

        /// <summary>
        /// Rounds down to a whole number of intervals since start: start 12:00, interval 300 s, p
        /// 12:07:30 gives 450 s, 1.5 intervals, truncated to 1, so 12:05. Truncation rounds toward
        /// zero, so a time before start moves toward start.
        /// </summary>
        public DateTime AlignToInterval(DateTime p)
        {
            var elapsedSeconds = (p - start).TotalSeconds;

            var intervalSeconds = interval.TotalSeconds;
            var c = (int) (elapsedSeconds / intervalSeconds) * intervalSeconds;

            return start.AddSeconds(c);
        }
    }

    internal sealed class PeopleCountingQuery
    {
        public PeopleCountingQuery(Guid p, ArchiveSearcher q)
        {
            channelId = p;
            searcher = q;
            createdAt = DateTime.Now;

            SetCompleted(false);
        }

        public bool GetCompleted()
        {
            return completed;
        }

        private void SetCompleted(bool p)
        {
            completed = p;
        }

        public bool TryGetLatest(out CountPair p)
        {
            return TryGet(LatestTime, out p);
        }

        public bool TryGetSince(DateTime p, out CountPair q)
        {
            return TryGet(p, out q);
        }

        /// <summary>
        /// Returns false without querying during the first 10 seconds after construction.
        /// Afterwards, false means the archive gave no result; true means it answered, with q null
        /// when there was no event.
        /// </summary>
        private bool TryGet(DateTime p, out CountPair q)
        {
            if (!(createdAt + TimeSpan.FromSeconds(10) < DateTime.Now))
            {
                q = null;
                return false;
            }

            var eventTypeId = typeof (Gardalor.Analysis.TrackerNS.PeopleCountingEvent).GUID;
            var channelIds = new List<Guid> {channelId};
            // Searches every stored people-counting event of this channel up to p.
            var from = DateTime.MinValue;

            var query = new ArchiveQuery(
                ArchiveFilters.TmrJBNycErW(channelIds),
                eventTypeId,
                Gardalor.SelectedItems<Gardalor.RealTimeFrameProviding.EventCategories>.CreateAll(),
                from,
                p,
                false,
                0,
                1,
                null,
                null,
                true,
                null);

            // A null searcher gives a null result and so the same false as a failed search;
            // completed stays false.
            var result = searcher?.Lpx5b3xTBem(query);

            if (result == null)
            {
                q = null;
                return false;
            }

            SetCompleted(true);

            // With a null Events array the length test is false, but the index test then yields
            // null, so that case also returns true with no counts.
            if (result.Events?.Length == 0 || result.Events?[0]?.RawEvent == null)
            {
                q = null;
                return true;
            }

            // Only the first returned event is read, and its raw event is cast to
            // PeopleCountingEvent.
            var countingEvent = (Gardalor.Analysis.TrackerNS.PeopleCountingEvent) result.Events[0].RawEvent;
            q = new CountPair(countingEvent.InCount, countingEvent.OutCount);

            return true;
        }

        private readonly Guid channelId;

        private readonly ArchiveSearcher searcher;
        private readonly DateTime createdAt;

        private bool completed;
        private static readonly DateTime LatestTime = DateTime.FromBinary(7767064507722145225L);
    }

    internal sealed class CountPair
    {
        public long GetInCount()
        {
            return inCount;
        }

        public long GetOutCount()
        {
            return outCount;
        }

        public CountPair(long p, long q)
        {
            inCount = p;
            outCount = q;
        }

        readonly long inCount;
        readonly long outCount;
    }
}
