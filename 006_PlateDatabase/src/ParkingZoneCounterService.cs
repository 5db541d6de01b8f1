/*
 * Keeps an in-memory set of parking zone settings, with one counter and one reset scheduler per
 * zone, all guarded by a single lock in a shared instance. Synchronize reconciles that set with a
 * fresh settings list. It drops removed zones, swaps in new settings for kept zones and rebuilds
 * their scheduler if the anchor or period changed. For new zones it seeds the counter from the
 * archive before creating a scheduler. TryAdvancePeriod checks a zone's scheduler against a given
 * time and zeroes the counter once a slot is due, and small holder classes for counters,
 * reference-counted leases and named registrations follow.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;
using Gardalor.RealTimeFrameProviding.Events;
using Framework;
using PlateRecognition.Events;
using PlateRecognition.Settings;
using SelectedItemsStrict = Gardalor.SelectedItemsStrict<System.Guid>;

namespace PlateDatabase
{
    /// <summary>
    /// Сервис, селящий следить за зонами парковок и производить обновление счётчиков
    /// </summary>
    internal sealed class ParkingZoneManager
    {
        /// <summary>
        /// Returns the lazily created shared instance; the constructor is public too, so separately
        /// built managers keep their own state.
        /// </summary>
        public static ParkingZoneManager Instance()
        {
            return LazyInstance.Value;
        }

        /// <summary>
        /// Reconciles by ZoneId. Example: held zones A and B with incoming B and C gives
        /// RemovedZoneIds {A} and NewZoneIds {C}, and B goes through the refresh loop. Ids in zones
        /// are expected to be unique, since a repeated new id reaches mCounters.Add twice and
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        public void Synchronize(IReadOnlyList<ParkingZoneSettings> zones, ChannelInfoSource channelInfoSource)
        {
            lock (lockObject)
            {
                var AddedZoneIds = zones.Select((z) => z.ZoneId).ToList();
                var ExistingZoneIds = mParkingZones.Select((z) => z.ZoneId).ToList();
                var RemovedZoneIds = ExistingZoneIds.Where((id) => !AddedZoneIds.Contains(id)).ToList();
                var NewZoneIds = AddedZoneIds.Where((id) => !ExistingZoneIds.Contains(id)).ToList();

                // Counters and schedulers of removed zones are dropped together with their
                // settings so the three collections stay keyed alike.
                if (RemovedZoneIds.Count > 0)
                {
                    foreach (var removedId in RemovedZoneIds)
                    {
                        mCounters.Remove(removedId);
                        mCounterTimers.Remove(removedId);
                    }

                    mParkingZones.RemoveAll((z) => RemovedZoneIds.Contains(z.ZoneId));
                }

                // The ToList snapshot is needed because the loop body removes from and adds to
                // mParkingZones, which would break enumeration of the live list.
                foreach (var Zone in mParkingZones.Where((z) => AddedZoneIds.Contains(z.ZoneId))
                    .Where((z) => !NewZoneIds.Contains(z.ZoneId)).Where((z) => !RemovedZoneIds.Contains(z.ZoneId)).ToList())
                {
                    var new1 = zones.FirstOrDefault((v) => v.ZoneId == Zone.ZoneId);
                    if (new1 == null)
                    {
                        continue;
                    }

                    // Only the settings object is swapped; the counter is left untouched, so the
                    // current count survives a settings change.
                    mParkingZones.Remove(Zone);
                    mParkingZones.Add(new1);
                    if (mCounterTimers.TryGetValue(new1.ZoneId, out var countingTimer))
                    {
                        var countingPeriodType = new ResetPeriod(new1.CountingPeriodType);
                        // The scheduler is rebuilt only when its anchor or period differs from the
                        // new settings; otherwise it keeps its current slot state.
                        if (countingTimer.GetAnchor() != new1.ZeroCountingTimeUtc ||
                            countingTimer.GetInterval() != countingPeriodType.Period)
                        {
                            mCounterTimers.Remove(new1.ZoneId);
                            AddCountingTimer(new1);
                        }
                    }
                }

                if (NewZoneIds.Count > 0)
                {
                    // New zones go into mParkingZones before the loop because
                    // LoadInitialCounterValue and FindZone look the zone up there to read its
                    // channels.
                    var newZones = zones.Where((z) => NewZoneIds.Contains(z.ZoneId)).Select((z) => new ParkingZoneSettings(z));
                    mParkingZones.AddRange(newZones);
                    foreach (var na in NewZoneIds)
                    {
                        var counter = LoadInitialCounterValue(na, channelInfoSource);
                        mCounters.Add(na, counter);
                        var parkingZoneSettings = FindZone(na);
                        AddCountingTimer(parkingZoneSettings);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new list, so callers can enumerate it outside the lock; the settings objects
        /// inside are the stored ones.
        /// </summary>
        public List<ParkingZoneSettings> GetZonesForChannel(Guid channel)
        {
            lock (lockObject)
            {
                return mParkingZones.Where((z) => z.AllChannels.Contains(channel)).ToList();
            }
        }

        public ParkingZoneSettings FindZone(Guid ZoneId)
        {
            lock (lockObject)
            {
                return mParkingZones.FirstOrDefault((z) => z.ZoneId == ZoneId);
            }
        }

        /// <summary>
        /// Unknown zones are ignored silently; for a known zone the counter must exist, otherwise
        /// the indexer throws KeyNotFoundException.
        /// </summary>
        public void SetZoneCount(Guid zoneId, long count)
        {
            lock (lockObject)
            {
                var zone = mParkingZones.FirstOrDefault((z) => z.ZoneId == zoneId);
                if (zone == null)
                {
                    return;
                }

                mCounters[zone.ZoneId].SetCount(count);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an id never added by Synchronize or already removed. The
        /// returned counter is the stored instance, so changes made through it are seen by this
        /// manager.
        /// </summary>
        public ZoneCounter GetCounter(Guid zoneId)
        {
            lock (lockObject)
            {
                return mCounters[zoneId];
            }
        }

        /// <summary>
        /// Returns true only when the zone's scheduler reports a due slot at timeUtc. In that case
        /// the slot aligned to timeUtc becomes the scheduler's next slot and the counter is reset
        /// to 0. An unknown zone makes the indexer throw.
        /// </summary>
        public bool TryAdvancePeriod(ParkingZoneSettings zone, DateTime timeUtc)
        {
            lock (lockObject)
            {
                var id = zone.ZoneId;
                var timer = mCounterTimers[id];
                if (!timer.IsDue(timeUtc))
                {
                    return false;
                }

                var zeroTime = timer.AlignToSlot(timeUtc);
                timer.SetNextSlot(zeroTime);
                mCounters[zone.ZoneId].SetCount(0);
                return true;
            }
        }

        /// <summary>
        /// Called from Synchronize while the lock is held; the nested lock in FindZone is
        /// re-entered by the same thread because Monitor locks are reentrant. The archive search
        /// covers all of the zone's channels from DateTime.MinValue to now and asks for at most one
        /// status event.
        /// </summary>
        private ZoneCounter LoadInitialCounterValue(Guid id, ChannelInfoSource th)
        {
            var channelIDs = FindZone(id).AllChannels;
            var req = new RawQueryOptions();
            req.AddComparison(CoreArchiveDbFieldNames.None, ArchiveDbDataComparisonTypes.Equal, id);
            var result = SelectedItemsStrict.CreateStrictSelective(channelIDs);

            //грузим последнее событие состояния зоны по её каналам
            var events = th.FindSpecialEvents(new ArchiveEventFilter(
                result, 
                typeof(ParkingZoneStatusUpdatedEvent).GUID,
                SelectedItems<EventCategories>.CreateAll(),
                DateTime.MinValue,
                DateTime.UtcNow,
                mDownloadPreview: false,
                mOffset: 0,
                mLimit: 1,
                mRawRequest: req,
                mEventDetails: null,
                mOffsetIsCaptureTime: true,
                mVersionGuid: null));

            // With no archive result or no events the counter starts at zero; otherwise the first
            // returned event's CurrentCount seeds it.
            var events1 = new List<ParkingZoneStatusUpdatedEvent>();
            if (events?.Events != null)
            {
                events1 = events.Events.Select(av => (ParkingZoneStatusUpdatedEvent)av.RawEvent).ToList();
            }

            var counters = new ZoneCounter(id);

            if (events1.Count == 0) 
                return counters;

            counters.SetCount(events1[0].CurrentCount);
            return counters;
        }

        /// <summary>
        /// Uses Dictionary.Add, so callers must remove any existing scheduler for the zone first.
        /// </summary>
        private void AddCountingTimer(ParkingZoneSettings zone)
        {
            var countingPeriodType = new ResetPeriod(zone.CountingPeriodType);
            var timer = new IntervalScheduler(zone.ZeroCountingTimeUtc, countingPeriodType.Period);
            mCounterTimers.Add(zone.ZoneId, timer);
        }

        /// <summary>
        /// Lazy built from a factory is thread-safe by default, so the instance is created once
        /// even if several threads call Instance at the same time.
        /// </summary>
        private static readonly Lazy<ParkingZoneManager> LazyInstance = new Lazy<ParkingZoneManager>(() => new ParkingZoneManager());

        public ParkingZoneManager()
        {
            mParkingZones = new List<ParkingZoneSettings>();
            mCounters = new Dictionary<Guid, ZoneCounter>();
            mCounterTimers = new Dictionary<Guid, IntervalScheduler>();


            lockObject = new object();
        }

        /// <summary>
        /// Synchronize adds and removes entries in these three collections together, keyed by
        /// ZoneId.
        /// </summary>
        private readonly List<ParkingZoneSettings> mParkingZones;
        private readonly Dictionary<Guid, ZoneCounter> mCounters;
        private readonly Dictionary<Guid, IntervalScheduler> mCounterTimers;

        //Защита от параллельных потоков
        private readonly object lockObject;
    }

    /// <summary>
    /// Счетчик зоны парковки
    /// </summary>
    class ZoneCounter
    {
        /// <summary>
        /// A new counter starts at 0, disabled, with an empty LastIncomingObjects map.
        /// </summary>
        public ZoneCounter(Guid zoneId)
        {
            mZoneId = zoneId;
            SetCount(0);
            SetEnabled(false);
            LastIncomingObjects = new ConcurrentDictionary<string, System.DateTime>();
        }

        /// <summary>
        /// Уникальное обозначения объекта
        /// </summary>
        /// <returns>Id объекта</returns>
        public Guid ZoneId()
        {
            return mZoneId;
        }

        /// <summary>
        ///  Получить текущее значение счетчика
        /// </summary>
        /// <returns>Значение счетчика</returns>
        public long Count()
        {
            return mCounterValue;
        }

        /// <summary>
        ///  Задать текущее значение счетчика
        /// </summary>
        /// <param name="value">Значение счетчика</param>
        public void SetCount(long value)
        {
            mCounterValue = value;
        }

        /// <summary>
        /// The enabled flag is stored in mLastIncomingObjectID, which holds nothing else.
        /// </summary>
        public bool IsEnabled()
        {
            return mLastIncomingObjectID;
        }

        public void SetEnabled(bool value)
        {
            mLastIncomingObjectID = value;
        }

        /// <summary>
        /// Public mutable field; the concurrent dictionary lets several threads add or remove
        /// entries without the manager's lock.
        /// </summary>
        public ConcurrentDictionary<string, System.DateTime> LastIncomingObjects;

        private readonly Guid mZoneId;

        /// <summary>
        /// Значение счетчика
        /// </summary>
        private long mCounterValue;

        private bool mLastIncomingObjectID;
    }

    /// <summary>
    /// Ties a name and id to a SessionHandle and counts outstanding Acquire calls, reporting a
    /// lease while that count is above zero.
    /// </summary>
    class LeaseTracker
    {
        public LeaseTracker(string name, Guid id, SessionHandle resetTimer)
        {
            mZoneName = name;
            mZoneId = id;
            mResetTimer = resetTimer;
            ModifyCounter = 0;
        }

        /// <summary>
        /// Name of monitored channel
        /// </summary>
        /// <returns>Channel name</returns>
        public string Name()
        {
            return mZoneName;
        }

        /// <summary>
        /// Id of channel to monitoring
        /// </summary>
        /// <returns>Channel id</returns>
        public Guid Id()
        {
            return mZoneId;
        }

        /// <summary>
        /// Is counter frozen by external service
        /// </summary>
        /// <returns>True if frozen</returns>
        public bool IsLeased()
        {
            return ModifyCounter > 0;
        }

        /// <summary>
        /// Reset timer
        /// </summary>
        /// <returns>Reset timer object</returns>
        public SessionHandle Owner()
        {
            return mResetTimer;
        }

        /// <summary>
        /// Add external service
        /// </summary>
        public void Acquire()
        {
            ModifyCounter++;
        }

        /// <summary>
        /// Remove external service
        /// </summary>
        public void Release()
        {
            // Release is not clamped: an unmatched Release drives the count below zero, and
            // IsLeased then stays false until enough Acquire calls bring it back above zero.
            ModifyCounter--;
        }

        private readonly string mZoneName;

        /// <summary>
        /// Id of channel
        /// </summary>
        private readonly Guid mZoneId;

        private int ModifyCounter;

        /// <summary>
        /// Timer object
        /// </summary>
        private readonly SessionHandle mResetTimer;
    }

    /// <summary>
    /// Immutable holder of a name, an id and a CacheSession, all fixed at construction and exposed
    /// through accessor methods.
    /// </summary>
    class NamedRegistration
    {
        public NamedRegistration(string name, Guid id, CacheSession transponders)
        {
            Name = name;
            Id = id;
            Transponders = transponders;
        }

        /// <summary>
        /// Get channel name
        /// </summary>
        /// <returns>Channel name</returns>
        public string Key()
        {
            return Name;
        }

        /// <summary>
        /// Get channel id
        /// </summary>
        /// <returns>Channel id</returns>
        public Guid Identifier()
        {
            return Id;
        }

        /// <summary>
        /// Transponders in channel
        /// </summary>
        /// <returns>Callback to get transponders</returns>
        public CacheSession Descriptor()
        {
            return Transponders;
        }

        private readonly string Name;

        private readonly Guid Id;

        private readonly CacheSession Transponders;
    }
}
