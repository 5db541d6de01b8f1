/*
 * Coordinates saving events into several registered database managers and searching them across
 * the archive's logical drive parts. The constructor fills a shared FrameSourceRegistry with five
 * managers and, optionally, a DatabaseRestorer that is handed the same registry. Each search
 * method lists drive parts, walks them oldest-first or newest-first, skips parts whose time range
 * cannot match, and queries the manager picked by an event type's configured Frequency. Results
 * from the parts are merged, ordered and trimmed to the requested size. Failures inside one part
 * are logged and the walk moves on to the next part.
 */
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Search;
using ArchiveCommon;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace ArchiveStorage
{
    public class SearchCoordinator
    {
        public static int ProtocolMajorVersion = 0, ProtocolMinorVersion = 0, ProtocolRevision = 0, SQLCommands_OtherErrCount = 0;


        private readonly ILogicDriveService _logicDriveService;
        private readonly DatabaseRestorer _restorer;

        /// <summary>
        /// Shared by every search, by SaveEvent and by the restorer. It picks a manager by event
        /// frequency or returns the unified-log manager.
        /// </summary>
        private readonly FrameSourceRegistry _registry = new FrameSourceRegistry();
        private readonly object _sync = new object();
        private bool _isStopped;

        /// <summary>
        /// Null until the registry has a save result. After that it is true while the restorer is
        /// restoring or when the registry's save result is true.
        /// </summary>
        public bool? IsBusy
        {
            get
            {
                var state = _registry.GetSaveResult();
                if (!state.HasValue)
                    return null;
                // Without a restorer (withRestorer was false) this part is false, so only the save
                // result decides.
                var restoring = _restorer != null && _restorer.IsRestoring();
                // The save result is read a second time, after the restorer check, so the value
                // returned is the latest one.
                state = _registry.GetSaveResult();
                return restoring | state.Value;
            }
        }

        /// <summary>
        /// The restorer gets the registry before any manager is registered in it. After the
        /// constructor returns, the registry holds five managers, each under its own name string.
        /// </summary>
        public SearchCoordinator(ILogicDriveService logicDriveService, ArchiveConfig config, ArchiveSettings settings, bool withRestorer)
        {
            lock (_sync)
            {
                _logicDriveService = logicDriveService;
            }
            if (withRestorer)
            {
                _restorer = new DatabaseRestorer(logicDriveService, config, _registry, settings);
            }
            var fdb0 = new FirebirdDbManager(_logicDriveService, config, "FDB0", settings);
            _registry.Register(fdb0);
            // This manager and the FDBU and FDBMF managers get FlushIntervalSeconds = 3.0. The
            // FDB0 and FDB2 managers keep whatever default FirebirdDbManager has.
            var fdb1 = new FirebirdDbManager(_logicDriveService, config, "FDB1", settings) { FlushIntervalSeconds = 3.0 };
            _registry.Register(fdb1);
            var fdb2 = new FirebirdDbManager(_logicDriveService, config, "FDB2", settings);
            _registry.Register(fdb2);
            var fdbu = new FirebirdDbManager(_logicDriveService, config, "FDBU", settings) { FlushIntervalSeconds = 3.0 };
            _registry.Register(fdbu);
            var fdbm = new FirebirdDbManager(_logicDriveService, config, "FDBMF", settings) { FlushIntervalSeconds = 3.0 };
            _registry.Register(fdbm);
        }

        /// <summary>
        /// Whether the last saves into the event databases failed (null: nothing known yet); the
        /// registry reports success, so its answer is turned round.
        /// </summary>
        public bool? GetSaveErrorState()
        {
            var saved = _registry.GetSaveResult();
            return saved.HasValue ? !saved.Value : (bool?)null;
        }

        /// <summary>
        /// Calls StopAll on the registry and suspends the restorer, if there is one.
        /// </summary>
        public void Start()
        {
            _registry.StopAll();
            _restorer?.Suspend();
        }

        /// <summary>
        /// Calls PrepareAll on the registry and resumes the restorer, if there is one.
        /// </summary>
        public void Stop()
        {
            _registry.PrepareAll();
            _restorer?.Resume();
        }

        /// <summary>
        /// Returns the registry's TryWaitAll result for the given timeout.
        /// </summary>
        public bool IsSearchRunning(int timeout)
        {
            return _registry.TryWaitAll(timeout);
        }

        /// <summary>
        /// Returns the registry's WaitAllReady result.
        /// </summary>
        public bool HasRunningSearches()
        {
            return _registry.WaitAllReady();
        }

        /// <summary>
        /// Routes one record to the manager chosen by its storage mode. Special modes go to the
        /// manager matched to the event type's Frequency, and unified-log modes go to the
        /// unified-log manager. SpecialAndUnifiedLog is queued in both.
        /// </summary>
        public void SaveEvent(DateTime time, EventRecord record, ArchiveTypes archiveType)
        {
            var id = _logicDriveService.CreateArchive(time, false, archiveType);
            // An empty id means no archive was created for this time and type, so the record is
            // dropped without being queued.
            if (id == Guid.Empty)
                return;
            // The record is tagged with the drive id before it is converted, so both queued forms
            // carry it.
            record.LogicDriveId = id;
            // Records are silently dropped when the drive has no config or the event type has no
            // description. The description is needed below to look up its Frequency.
            if (_logicDriveService.GetDriveConfig(id) != null &&
                ConfigHub.GetInstance().EventDescriptions.ContainsKey(record.GetEventTypeId()))
            {
                if (record.StorageMode == EventSaveMode.SpecialAndUnifiedLog ||
                    record.StorageMode == EventSaveMode.Special)
                {
                    var el = EventRecordConverter.ToStoredEvents(record, true);
                    _registry.GetByFrequency(ConfigHub.GetInstance().EventDescriptions[record.GetEventTypeId()].Frequency)
                        .EnqueueRecord(el);
                }

                if (record.StorageMode == EventSaveMode.SpecialAndUnifiedLog || record.StorageMode == EventSaveMode.UnifiedLog)
                {
                    var el = EventRecordConverter.ToUnifiedLogEvents(record);
                    _registry.FindFdbU().EnqueueRecord(el);
                }
            }
        }
        /// <summary>
        /// Pages through unified-log events across drive parts. Every part is asked for
        /// Offset+Limit events with offset 0. Paging is applied once, after all parts are merged,
        /// because a per-part offset would skip the wrong events.
        /// </summary>
        public int FindUnifiedLogEvents(FindUnifiedLogEventsOptions options, out List<IArchiveEventWithInitiator> events)
        {
            events = new List<IArchiveEventWithInitiator>();
            try
            {
                var ls = _logicDriveService.ListDriveParts(options.ArchiveType);
                var j = 0;
                // Counts how many more events are still needed. Example: Offset 10 and Limit 5
                // give need = 15. When one part returns 15 events, need becomes 0 and later parts
                // can be skipped.
                var need = options.Limit + options.Offset;
                for (; j < ls.Count; j++)
                    try
                    {
                        var l = options.IsSearchFromBegin ? ls[j] : ls[ls.Count - j - 1];
                        // A part is skipped when it ends before StartTime or starts after
                        // FinishTime. A part missing the bound being tested is also skipped
                        // whenever that filter is set.
                        if (options.StartTime != null && (!l.FinishTime.HasValue || l.FinishTime.Value < options.StartTime))
                            continue;
                        if (options.FinishTime != null && (!l.StartTime.HasValue || l.StartTime.Value > options.FinishTime))
                            continue;
                        // Once enough events are gathered, a part is skipped when the collected
                        // events already lie entirely on the near side of its time range, because
                        // it could only add events past the cut.
                        if (need <= 0)
                        {
                            if (options.IsSearchFromBegin)
                            {
                                if (events.Last()?.RawEvent != null &&
                                    events.Last().RawEvent.EventTime < l.StartTime)
                                    continue;
                            }
                            else
                            {
                                if (events.First()?.RawEvent != null &&
                                    events.First().RawEvent.EventTime > l.FinishTime)
                                    continue;
                            }
                        }

                        // Copies the caller's filters, replacing the paging with offset 0 and
                        // limit Offset+Limit.
                        var fuleo = new FindUnifiedLogEventsOptions(options.SelectedChannels, options.SelectedCategories,
                            options.SelectedEventTypes, options.StartTime, options.FinishTime, options.SelectedInitiatorTypes,
                            options.SelectedInitiators, options.IsSearchFromBegin, 0, options.Offset + options.Limit, options.Comment, options.ArchiveType,
                            options.TypeAndCategoryComparisonType);
                        var k = _registry.FindFdbU()
                            .FindUnifiedLogEvents(l.Id, fuleo,
                                out var rs);
                        if (k <= 0 || rs == null) continue;
                        need -= k;
                        // Forward, the list is kept in ascending order under the events' default
                        // comparer. Backward, new events go in front, and the list is sorted and
                        // then reversed, so it ends up in descending order.
                        if (fuleo.IsSearchFromBegin)
                        {
                            events.AddRange(rs);
                            events.Sort();
                        }
                        else
                        {
                            events.InsertRange(0, rs);
                            events.Sort();
                            events.Reverse();
                        }
                    }
                    catch (Exception e)
                    {
                        LogManager.AddMessage(e, "");
                    }
            }
            catch (Exception e)
            {
                LogManager.AddMessage(e, "");
            }
            // Paging is applied to the merged list. Example: 23 events found with Offset 10 and
            // Limit 5 leave events 10–14. With only 8 found, the list is cleared.
            if (options.Offset > 0)
                if (events.Count < options.Offset)
                    events.Clear();
                else
                    events.RemoveRange(0, options.Offset);
            if (events.Count > options.Limit)
                events.RemoveRange(options.Limit, events.Count - options.Limit);
            return events.Count;
        }
        /// <summary>
        /// Same walk and paging as FindUnifiedLogEvents, but it searches special-event databases.
        /// Each selected event type is queried through FillEventsList against the manager for that
        /// type's Frequency.
        /// </summary>
        public int FindSpecialEvents(FindSpecialEventsOptions options, out List<IArchiveEvent> events)
        {
            events = new List<IArchiveEvent>();
            try
            {
                var ls = _logicDriveService.ListDriveParts(options.ArchiveType);
                var i = 0;
                var need = options.Limit + options.Offset;
                for (; i < ls.Count; i++)
                    try
                    {
                        ArchiveLogicDrivePart l;
                        if (options.IsSearchFromBegin)
                            l = ls[i];
                        else
                            l = ls[ls.Count - i - 1];
                        if (options.StartTime != null && (!l.FinishTime.HasValue || l.FinishTime.Value < options.StartTime))
                            continue;
                        if (options.FinishTime != null && (!l.StartTime.HasValue || l.StartTime.Value > options.FinishTime))
                            continue;
                        if (need <= 0)
                        {
                            if (options.IsSearchFromBegin)
                            {
                                if (events.Last() != null &&
                                    events.Last().RawEvent != null &&
                                    events.Last().RawEvent.EventTime < l.StartTime)
                                    continue;
                            }
                            else
                            {
                                if (events.First() != null &&
                                    events.First().RawEvent != null &&
                                     events.First().RawEvent.EventTime > l.FinishTime)
                                    continue;
                            }
                        }

                        // When no list of type ids is given, only SelectedEventTypeId is searched.
                        // Otherwise each listed type is searched in this part in turn.
                        if (options.SelectedEventTypeIds == null)
                            FillEventsList(options, events, options.SelectedEventTypeId, l, ref need);
                        else
                            foreach (var t in options.SelectedEventTypeIds.Items)
                            {
                                FillEventsList(options, events, t, l, ref need);
                                // Stops querying further types for this part once need has gone
                                // below zero. When need is exactly zero, the remaining types are
                                // still queried.
                                if (need < 0)
                                    break;
                            }
                    }
                    catch (Exception e)
                    {
                        LogManager.AddMessage(e, "");
                    }
            }
            catch (Exception e)
            {
                LogManager.AddMessage(e, "");
            }
            if (options.Offset > 0)
                if (events.Count < options.Offset)
                    events.Clear();
                else
                    events.RemoveRange(0, options.Offset);
            if (events.Count > options.Limit)
                events.RemoveRange(options.Limit, events.Count - options.Limit);
            return events.Count;
        }

        
        /// <summary>
        /// Finds the single link nearest to time across drive parts. Forward, it keeps the earliest
        /// link found. Backward, it keeps the latest.
        /// </summary>
        public bool TryFindDbLink(Guid channelId, Guid objectId, DateTime time, bool forward, FrameTypes frameType, out DbLink link)
        {
            link = null;
            try
            {
                // This listing has no archive type, so it covers every drive part ListDriveParts
                // returns by default.
                var ls = _logicDriveService.ListDriveParts();
                var i = 0;
                var need = 1;
                for (; i < ls.Count; i++)
                    try
                    {
                        ArchiveLogicDrivePart l1;
                        if (forward)
                            l1 = ls[i];
                        else
                            l1 = ls[ls.Count - i - 1];
                        // Forward, parts that end before time are skipped. Backward, parts that
                        // start after time are skipped.
                        if (forward && (!l1.FinishTime.HasValue || l1.FinishTime.Value < time))
                            continue;
                        if (!forward && (!l1.StartTime.HasValue || l1.StartTime.Value > time))
                            continue;
                        // need starts at 1, so after the first hit each later part is only
                        // searched if its range could hold a closer link than the current one.
                        if (need <= 0)
                        {
                            if (link != null && forward && link.timestmp < l1.StartTime)
                                continue;
                            if (link != null && !forward &&
                                link.timestmp > l1.FinishTime)
                                continue;
                        }

                        // The manager is chosen by the Frequency configured for
                        // OldArchiveLinksEvent. A missing description throws, and that is caught
                        // and logged for each part.
                        if (!_registry.GetByFrequency(ConfigHub.GetInstance().EventDescriptions
                                    [typeof(Gardalor.RealTimeFrameProviding.OldArchiveLinksEvent).GUID]
                                    .Frequency)
                                .FindLinkNearest(l1.LogicDriveId, l1.Id, channelId, objectId, time, forward, frameType,
                                    out var ol) || ol == null)
                            continue;
                        need--;
                        if (link == null)
                        {
                            link = ol;
                        }
                        else if (forward)
                        {
                            if (ol.timestmp < link.timestmp)
                                link = ol;
                        }
                        else if (ol.timestmp > link.timestmp)
                        {
                            link = ol;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.AddMessage(ex, "");
                    }
            }
            catch (Exception ex)
            {
                LogManager.AddMessage(ex, "");
            }
            return link != null;
        }
        /// <summary>
        /// Collects up to count links starting at startTime across drive parts. Forward results
        /// come in ascending order, backward results in descending order, trimmed to count.
        /// </summary>
        public int FindDbLinks(Guid channelId, Guid objectId, DateTime startTime, bool forward, int count, FrameTypes frameType,
            out List<DbLink> links)
        {
            links = new List<DbLink>();
            try
            {
                var ls = _logicDriveService.ListDriveParts();
                var cd = 0;
                var need = count;
                for (; cd < ls.Count; cd++)
                    try
                    {
                        var lop = forward ? ls[cd] : ls[ls.Count - cd - 1];
                        if (forward && (!lop.FinishTime.HasValue || lop.FinishTime.Value < startTime))
                            continue;
                        if (!forward && (!lop.StartTime.HasValue || lop.StartTime.Value > startTime))
                            continue;
                        if (need <= 0)
                        {
                            if (links.Last() != null && forward &&
                                links.Last().timestmp < lop.StartTime)
                                continue;
                            if (links.Last() != null && !forward &&
                                links.Last().timestmp > lop.FinishTime)
                                continue;
                        }

                        // Each part is asked for the full count, since how many links the other
                        // parts hold is not known in advance.
                        var k = _registry.GetByFrequency(ConfigHub.GetInstance().EventDescriptions
                                [typeof(Gardalor.RealTimeFrameProviding.OldArchiveLinksEvent).GUID]
                                .Frequency)
                            .FindLinks(lop.LogicDriveId, lop.Id, channelId, objectId, startTime, forward, count, frameType,
                                out var rs);
                        if (k <= 0 || rs == null) continue;
                        need -= k;
                        links.AddRange(rs);
                        // Null links sort before non-null ones. The backward lambda swaps its
                        // parameter names, which reverses the date comparison and gives descending
                        // timestamps.
                        if (forward)
                            links.Sort((f1, f2) => f1 != null ? f2 != null ? DateTime.Compare(f1.timestmp, f2.timestmp) : 1 : -1);
                        else
                            links.Sort((f2, f1) => f1 != null ? f2 != null ? DateTime.Compare(f1.timestmp, f2.timestmp) : 1 : -1);
                    }
                    catch (Exception ex)
                    {
                        LogManager.AddMessage(ex, "");
                    }
            }
            catch (Exception ex)
            {
                LogManager.AddMessage(ex, "");
            }
            // Links past count are dropped from the end, keeping the ones closest to startTime in
            // the chosen direction.
            if (links.Count > count) links.RemoveRange(count, links.Count - count);
            return links.Count;
        }
        /// <summary>
        /// Always walks parts oldest-first and collects fragments overlapping fromTime..toTime. The
        /// result is sorted by the start link's timestamp and trimmed to count.
        /// </summary>
        public int FindVideoFragments(Guid channelId, Guid objectId, DateTime fromTime, DateTime toTime, int count,
            out VideoFragment[] fragments)
        {
            var res = new List<VideoFragment>();
            try
            {
                var ls = _logicDriveService.ListDriveParts();
                var i = 0;
                var need = count;
                for (; i < ls.Count; i++)
                    try
                    {
                        var l1 = ls[i];
                        // Only parts that overlap fromTime..toTime are searched. Parts missing a
                        // start or finish time are skipped.
                        if (!l1.FinishTime.HasValue || l1.FinishTime.Value < fromTime)
                            continue;
                        if (!l1.StartTime.HasValue || l1.StartTime.Value > toTime)
                            continue;
                        // After count fragments are held, a part is skipped when the last fragment
                        // begins before the part starts.
                        if (need <= 0 && res.Last() != null &&
                            res.Last().begLink != null && res.Last().begLink.Timestmp < l1.StartTime)
                            continue;
                        var k = _registry.GetByFrequency(ConfigHub.GetInstance().EventDescriptions
                                [typeof(Gardalor.RealTimeFrameProviding.OldArchiveFragmentsEvent).GUID]
                                .Frequency)
                            .FindFragments(l1.LogicDriveId, l1.Id, channelId, objectId, fromTime, toTime, count, out var rs);
                        if (k <= 0 || rs == null) continue;
                        need -= k;
                        res.AddRange(rs);
                        // The same instance compares as 0. A fragment that is null or has no
                        // begLink sorts before one that has both, and otherwise the begLink
                        // timestamps decide.
                        res.Sort((f1, f2) =>
                            f1 != f2
                                ? f1 != null && f1.begLink != null
                                    ? f2 != null && f2.begLink != null
                                        ? DateTime.Compare(f1.begLink.Timestmp, f2.begLink.Timestmp)
                                        : 1
                                    : -1
                                : 0);
                    }
                    catch (Exception ex)
                    {
                        LogManager.AddMessage(ex, "");
                    }
            }
            catch (Exception ex)
            {
                LogManager.AddMessage(ex, "");
            }
            if (res.Count > count) res.RemoveRange(count, res.Count - count);
            fragments = res.ToArray();
            return res.Count;
        }
        /// <summary>
        /// Searches tracker frame parts over fromTime..toTime, using the manager for
        /// TrackElementEvent's Frequency. The return value is cn, the sum of the counts the
        /// managers reported. It can exceed links.Count after trimming.
        /// </summary>
        public int FindInteractiveLinks(Guid channelId, List<Guid> objectIds,
            InteractiveSearchParams searchParams, ArchiveTypes archiveType, out List<FramePartLink> links)
        {
            var res = new List<FramePartLink>();
            var cn = 0;
            try
            {
                var ls = _logicDriveService.ListDriveParts(archiveType);
                var need = searchParams.objectsNum;
                for (var i = 0; i < ls.Count; i++)
                    try
                    {
                        var l = searchParams.forward ? ls[i] : ls[ls.Count - i - 1];
                        if (!l.FinishTime.HasValue || l.FinishTime.Value < searchParams.fromTime)
                            continue;
                        if (!l.StartTime.HasValue || l.StartTime.Value > searchParams.toTime)
                            continue;
                        if (need <= 0)
                        {
                            if (searchParams.forward)
                            {
                                if (res.Count != 0 &&
                                    res.Last() != null &&
                                    res.Last().timestmp < l.StartTime)
                                    continue;
                            }
                            else
                            {
                                if (res.Count != 0 &&
                                    res.First() != null &&
                                    res.First().timestmp > l.FinishTime)
                                    continue;
                            }
                        }
                        var k = _registry.GetByFrequency(ConfigHub.GetInstance().EventDescriptions
                                [typeof(Gardalor.Analysis.TrackerNS.TrackElementEvent).GUID]
                                .Frequency)
                            .SearchFrameParts(l.Id, searchParams, out var rs);
                        if (k <= 0 || rs == null) continue;
                        cn += k;
                        need -= k;
                        // Forward results are merged in timestamp order with duplicates removed.
                        // Backward results are put in front as they come, with no sorting.
                        if (searchParams.forward)
                            AddFramePartLinks(res, rs);
                        else
                            res.InsertRange(0, rs);
                    }
                    catch (Exception ex)
                    {
                        LogManager.AddMessage(ex, "");
                    }
            }
            catch (Exception ex)
            {
                LogManager.AddMessage(ex, "");
            }
            // With more than objectsNum results, forward keeps the first objectsNum and backward
            // keeps the last objectsNum. Inter-camera searches keep everything.
            if (res.Count > searchParams.objectsNum)
                if (searchParams.IndexatorParams == null || !searchParams.IndexatorParams.IsInterCameraSearch)
                    res.RemoveRange(searchParams.forward ? searchParams.objectsNum : 0, res.Count - searchParams.objectsNum);
            links = res;
            return cn;
        }

        /// <summary>
        /// Runs one special-event query for a single event type in one drive part and merges the
        /// results into returnList. It lowers the caller's need by the count returned.
        /// </summary>
        private void FillEventsList(FindSpecialEventsOptions fromSpecEventOptions, List<IArchiveEvent>returnList, Guid eventType, ArchiveLogicDrivePart part, ref int need)
        {
            // Copies the caller's filters for one event type, with offset 0 and limit
            // Limit+Offset, so paging can be applied after merging.
            var so = new FindSpecialEventsOptions(fromSpecEventOptions.SelectedChannels, eventType,
                fromSpecEventOptions.SelectedCategories, fromSpecEventOptions.StartTime, fromSpecEventOptions.FinishTime,
                fromSpecEventOptions.IsSearchFromBegin, 0, fromSpecEventOptions.Limit + fromSpecEventOptions.Offset,
                fromSpecEventOptions.Comment, fromSpecEventOptions.ArchiveType,
                fromSpecEventOptions.QueryOptions, fromSpecEventOptions.NeedOptionalFields,
                fromSpecEventOptions.SelectedEventTypeIds);
            // A type with no description throws here. FindSpecialEvents catches and logs it and
            // skips the rest of this part.
            var k = _registry.GetByFrequency(ConfigHub.GetInstance().EventDescriptions[eventType]
                    .Frequency)
                .FindSpecialEvents(part.Id, so,
                    out var rs);
            if (k <= 0 || rs == null) return;
            need -= k;
            // Ascending when searching forward. Backward, new events go in front and the list is
            // then fully reversed, giving descending order.
            if (fromSpecEventOptions.IsSearchFromBegin)
            {
                returnList.AddRange(rs);
                returnList.Sort();
            }
            else
            {
                returnList.InsertRange(0, rs);
                returnList.Sort();
                returnList.Reverse();
            }
        }
        /// <summary>
        /// Merges b into a. Both end up in ascending CompareByTimestamp order, and a must already
        /// be sorted. The quick paths avoid a full merge when b falls entirely after or before a.
        /// </summary>
        private static void AddFramePartLinks(List<FramePartLink> a, IList<FramePartLink> b)
        {
            if (b.Count == 0)
                return;
            // Sorting b also drops entries in b that compare equal to one another. Equal entries
            // across a and b are kept by MergeSorted.
            var lk = SortFrameLinks(b);
            if (a.Count == 0)
            {
                a.AddRange(lk);
                return;
            }

            // Every new link is later than the current last one, so appending keeps the order.
            if (FramePartLinkExtensions.CompareByTimestamp(a[a.Count - 1], lk[0]) < 0)
            {
                a.AddRange(lk);
                return;
            }

            // Every new link is earlier than the current first one, so inserting at the front
            // keeps the order.
            if (FramePartLinkExtensions.CompareByTimestamp(a[0], lk[lk.Count - 1]) > 0)
            {
                a.InsertRange(0, lk);
                return;
            }

            MergeSorted(a, lk);
        }

        /// <summary>
        /// Insertion sort by CompareByTimestamp that drops items comparing equal to one already
        /// placed. Example: starting from [1, 3], item 2 is placed between them to give [1, 2, 3],
        /// and a second 3 is dropped. Worst case is quadratic in source.Count.
        /// </summary>
        internal static List<FramePartLink> SortFrameLinks(IList<FramePartLink> source)
        {
            if (source.Count == 0)
                return new List<FramePartLink>();
            var res = new List<FramePartLink>(source.Count) { source[0] };
            for (var i = 1; i < source.Count; i++)
            {
                var item = source[i];
                var inserted = false;
                var j = res.Count;
                // Scans from the end, so input that is already ascending stops after one
                // comparison per item.
                for (; j > 0; j--)
                {
                    var t = FramePartLinkExtensions.CompareByTimestamp(item, res[j - 1]);
                    if (t > 0)
                    {
                        inserted = true;
                        break;
                    }

                    // An equal timestamp stops the scan without inserting, which drops the item.
                    if (t == 0)
                        break;
                }

                // When the scan reaches the front without finding a smaller element, the item is
                // the smallest so far and goes to index 0.
                if (inserted || j == 0)
                    res.Insert(j, source[i]);
            }

            return res;
        }

        /// <summary>
        /// Two-way merge of ascending lists, with the result written back into l1. When timestamps
        /// tie, the l2 item is taken first, and both items are kept.
        /// </summary>
        private static void MergeSorted(List<FramePartLink> l1, List<FramePartLink> l2)
        {
            var a = l1.Count;
            var b = l2.Count;
            var res = new List<FramePartLink>(a + b);
            var i = 0;
            var i2 = 0;
            // The loop runs only while both lists have items left. Each branch re-checks just the
            // list it advanced.
            var ch = i < a && i2 < b;
            while (ch)
            {
                FramePartLink nl;
                if (FramePartLinkExtensions.CompareByTimestamp(l1[i], l2[i2]) < 0)
                {
                    nl = l1[i];
                    i++;
                    ch = i < a;
                }
                else
                {
                    nl = l2[i2];
                    i2++;
                    ch = i2 < b;
                }

                res.Add(nl);
            }

            // Once one list is exhausted, the other's remainder is already in order and is copied
            // as is.
            for (; i < a; i++)
                res.Add(l1[i]);
            for (; i2 < b; i2++)
                res.Add(l2[i2]);
            // l1 is refilled in place, so callers that hold a reference to it see the merged
            // order.
            l1.Clear();
            l1.AddRange(res);
        }

        /// <summary>
        /// Searches face-detection frame parts using the manager for FaceDetectedEvent's Frequency.
        /// The whole list is re-sorted with FramePartLink.CompareByTime after each part and trimmed
        /// to objectsNum.
        /// </summary>
        public int FindFaceDetectedLinks(Guid channelId, List<Guid> objectIds,
            InteractiveSearchParams searchParams, ArchiveTypes archiveType, out List<FramePartLink> links)
        {
            var res = new List<FramePartLink>();
            try
            {
                var ls = _logicDriveService.ListDriveParts(archiveType);
                var need = searchParams.objectsNum;
                for (var i = 0; i < ls.Count; i++)
                    try
                    {
                        var l = searchParams.forward ? ls[i] : ls[ls.Count - i - 1];
                        if (!l.FinishTime.HasValue || l.FinishTime.Value < searchParams.fromTime)
                            continue;
                        if (!l.StartTime.HasValue || l.StartTime.Value > searchParams.toTime)
                            continue;
                        // After objectsNum links are held, parts that cannot hold links near the
                        // collected ones are skipped, using the list's last entry forward and its
                        // first entry backward.
                        if (need <= 0)
                        {
                            if (searchParams.forward)
                            {
                                if (res.Count != 0 &&
                                    res.Last() != null &&
                                    res.Last().timestmp < l.StartTime)
                                    continue;
                            }
                            else
                            {
                                if (res.Count != 0 &&
                                    res.First() != null &&
                                    res.First().timestmp > l.FinishTime)
                                    continue;
                            }
                        }
                        var k = _registry.GetByFrequency(ConfigHub.GetInstance().EventDescriptions
                                [typeof(Gardalor.RealTimeFrameProviding.FaceDetectedEvent).GUID]
                                .Frequency)
                            .SearchFramePartsToArray(l.Id, searchParams, out var rs);
                        if (k <= 0 || rs == null) continue;
                        need -= k;
                        if (searchParams.forward)
                        {
                            res.AddRange(rs);
                            res.Sort(FramePartLink.CompareByTime);
                        }
                        else
                        {
                            res.InsertRange(0, rs);
                            // Swapping the arguments to CompareByTime sorts backward results in
                            // descending time order.
                            res.Sort((FramePartLink l1, FramePartLink l2) => FramePartLink.CompareByTime(l2, l1));
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.AddMessage(ex, "");
                    }
            }
            catch (Exception ex)
            {
                LogManager.AddMessage(ex, "");
            }
            // Forward trimming drops the tail. Backward trimming removes from index 0, so the
            // entries at the front of the descending list are dropped.
            if (res.Count > searchParams.objectsNum)
                res.RemoveRange(searchParams.forward ? searchParams.objectsNum : 0, res.Count - searchParams.objectsNum);
            links = res;
            return res.Count;
        }

        /// <summary>
        /// Returns 1 as soon as one drive part that contains time yields a frame part, and 0 when
        /// none does. Parts are always tried oldest-first, and forward is only passed on to the
        /// manager.
        /// </summary>
        public int FindFirstLink(Guid channelId, Guid objectId, Guid sourceId,
            DateTime time, bool isFace, bool forward, ArchiveTypes archiveType, out FramePartLink link)
        {
            link = null;
            try
            {
                var ls = _logicDriveService.ListDriveParts(archiveType);
                for (int comln = 0, need = 1; need > 0 && comln < ls.Count; comln++)
                    try
                    {
                        var l = ls[comln];
                        // Only parts whose range contains time are queried. The search does not
                        // move on to neighbouring parts.
                        if (!l.FinishTime.HasValue || l.FinishTime.Value < time)
                            continue;
                        if (!l.StartTime.HasValue || l.StartTime.Value > time)
                            continue;
                        // Face searches use FaceDetectedEvent's Frequency and all other searches
                        // use MotionObjectEvent's to choose the manager.
                        var k = _registry.GetByFrequency(isFace
                                    ? ConfigHub.GetInstance().EventDescriptions[typeof(Gardalor.RealTimeFrameProviding.FaceDetectedEvent).GUID].Frequency
                                    : ConfigHub.GetInstance().EventDescriptions[typeof(Gardalor.RealTimeFrameProviding.MotionObjectEvent).GUID].Frequency)
                            .FindFramePart(l.Id, objectId, sourceId, time, isFace, forward, out link);
                        if (k <= 0 || link == null) continue;
                        need -= k;
                        return 1;
                    }
                    catch (Exception ex)
                    {
                        LogManager.AddMessage(ex, "");
                    }
            }
            catch (Exception ex)
            {
                LogManager.AddMessage(ex, "");
            }
            return 0;
        }

        /// <summary>
        /// Passes name, id and flag to the registry's BroadcastFileChange and returns its result
        /// unchanged.
        /// </summary>
        public bool ResolveByName(string name, Guid id, bool flag)
        {
            return _registry.BroadcastFileChange(name, id, flag);
        }
    }
}
