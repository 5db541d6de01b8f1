/*
 * Builds people-counting report rows from an archive of counter events.
 * GenerateScheduledReportAsync splits the report period into local-time days and clips them to the
 * configured intervals. For each camera and clipped interval, the bucketed CalculateReportPeriod
 * reads counter events through FindEventLastBefore, and CalculateEvents turns them into per-bucket
 * records. Counters are treated as running totals and differenced. Every archive query goes
 * through the service given to the constructor, and cancellation is checked between steps.
 */
using System;
using FindSpecialEventsQueryEx = Gardalor.Common.FindSpecialEventsRequest;
using ReportTimeZone = Gardalor.Common.IArchiveService;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Action_;
using Gardalor.Analysis.TrackerNS;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;
using Gardalor.ScheduledReports;
using PeopleCounting.Common;

namespace PeopleCountingPlugin
{
    internal sealed class PeopleCountingReportGenerator
    {
        /// <summary>
        /// Archive service passed to every event query through GetArchive.
        /// </summary>
        private readonly ReportTimeZone context;
        private readonly Guid taskId;

        /// <summary>
        /// The event type's GUID, used to restrict archive queries to people-counting events.
        /// </summary>
        private static readonly Guid PeopleCountingEventGuid = typeof(PeopleCountingEvent).GUID;

        public PeopleCountingReportGenerator(ReportTimeZone ctx, Guid taskId)
        {
            this.context = ctx;
            this.taskId = taskId;
        }

        public ReportTimeZone GetArchive()
        {
            return context;
        }

        public Guid GetTrackerId()
        {
            return taskId;
        }

        /// <summary>
        /// Returns null when the result, its Events or the array is missing or empty; otherwise it
        /// casts the first event's RawEvent, which throws if the archive returned another event
        /// type.
        /// </summary>
        public static PeopleCountingEvent FirstPeopleCountingEvent(FindSpecialEventsResult result)
        {
            PeopleCountingEvent? res = null;
            if (result?.Events != null && result.Events.Count() != 0)
            {
                res = (PeopleCountingEvent) result.Events[0].RawEvent;
            }

            return res;
        }

        public async Task<List<LocationReportData>> GenerateScheduledReportAsync(
            IScheduledReportSettings settings,
            CancellationToken cancellationToken)
        {
            // The cast throws InvalidCastException unless the settings are people-counting
            // settings.
            PeopleCountingScheduledReportSettings reportSettings = (PeopleCountingScheduledReportSettings) settings;
            var cameraIds = reportSettings.ChannelIds.ToList();
            var settingIntervals = new ReportFormatting.PeopleCountingReportSettings(settings.Intervals).GetIntervals();
            // Whole local days covering the report period, with the first and last trimmed to the
            // period's exact bounds.
            var allTimeIntervals = GetAllDaysTimeIntervals(reportSettings);

            cancellationToken.ThrowIfCancellationRequested();

            // Keeps only the parts of those days that overlap the configured intervals, so each
            // entry is a concrete clipped span.
            var timeIntervals = GetFilteredIntervals(allTimeIntervals, settingIntervals);

            cancellationToken.ThrowIfCancellationRequested();

            var data = new List<LocationReportData>();

            foreach (var cameraId in cameraIds)
            {
                var row = new LocationReportData();
                row.SetLocationId(cameraId);
                foreach (var timeInterval in timeIntervals)
                {
                    // Interval bounds were built in local time and are converted to UTC before
                    // querying; every bucket's records and intervals are appended to the camera's
                    // single row.
                    var cameraTimeIntervals = await CalculateReportPeriod(timeInterval.TimeFrom.ToUniversalTime(),
                                                  timeInterval.TimeTo.ToUniversalTime(),
                                                  reportSettings.AgregatePeriod,
                                                  cameraId,
                                                  cancellationToken);

                    row.GetRecords().AddRange(cameraTimeIntervals.GetRecords());
                    row.GetIntervals().AddRange(cameraTimeIntervals.GetIntervals());

                    cancellationToken.ThrowIfCancellationRequested();
                }

                data.Add(row);
            }

            return data;
        }

        /// <summary>
        /// Null, or both counters at zero, counts as empty; CalculateEvents uses this to detect a
        /// missing baseline.
        /// </summary>
        private static bool IsEmptyEvent(PeopleCountingEvent? peopleCountingEvent)
        {
            return peopleCountingEvent == null || peopleCountingEvent.InCount == 0 && peopleCountingEvent.OutCount == 0;
        }

        /// <summary>
        /// Walks from `from` in steps of periodDuration and emits one record per step. The baseline
        /// for each step is the last event of the previous step, which carries the running totals
        /// forward. Example: 08:00 to 10:30 with one hour gives 08–09 and 09–10, then 11:00 passes
        /// `to` and the loop stops, so the 30-minute remainder gets no record. A span shorter than
        /// one period is clamped to `to` and yields exactly one record.
        /// </summary>
        private async Task<LocationReportData> CalculateReportPeriod(
            DateTime from,
            DateTime to,
            TimeSpan periodDuration,
            Guid cameraId,
            CancellationToken cancellationToken)
        {
            PeopleCountingEvent? minEvent = null;
            var result = new LocationReportData();
            var dateNow = from;
            var dateTo = AddPeriod(dateNow, periodDuration);

            if (dateTo > to)
            {
                dateTo = to;
            }

            while (true)
            {
                cancellationToken.ThrowIfCancellationRequested();

                var cameraIdList = new List<Guid> {cameraId};

                // Only the first step queries the whole history before `from`; a zero-count event
                // stands in when the camera has none.
                if (minEvent == null)
                {
                    minEvent = await FindEventLastBefore(DateTime.MinValue,
                        dateNow,
                        cameraIdList,
                        false);

                    if (minEvent == null)
                    {
                        minEvent = new PeopleCountingEvent {InCount = 0, OutCount = 0};
                    }
                }

                // Same range queried with the flag set to true, used by CalculateEvents when the
                // baseline is empty.
                var minEvent1 = await FindEventLastBefore(dateNow,
                    dateTo,
                    cameraIdList,
                    true);

                var maxEvent = await FindEventLastBefore(dateNow,
                    dateTo,
                    cameraIdList,
                    false);

                var res = CalculateEvents(
                    dateNow,
                    dateTo,
                    minEvent,
                    maxEvent,
                    minEvent1);

                result.GetRecords().Add(res);

                // With no event in this step, the old baseline is kept so the next step still
                // differences against the last known totals.
                if (maxEvent != null)
                {
                    minEvent = maxEvent;
                }

                dateNow = dateTo;
                dateTo = AddPeriod(dateTo, periodDuration);

                if (dateTo > to)
                {
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Entered and exited are the last reading in the bucket minus the baseline, clamped at
        /// zero after an int cast, and occupancy is their difference. Example: baseline In 100/Out
        /// 90 and last reading In 130/Out 95 give entered 30, exited 5, occupancy 25.
        /// </summary>
        private static PeopleCountRecord CalculateEvents(
            DateTime dateNow,
            DateTime dateTo,
            PeopleCountingEvent? minEvent,
            PeopleCountingEvent? maxEvent,
            PeopleCountingEvent? minEvent1)
        {
            var resEvent = new PeopleCountRecord();
            resEvent.SetStartTime(dateNow);
            resEvent.SetEndTime(dateTo);

            // Without both readings the record keeps only its start and end times.
            if (minEvent == null || maxEvent == null)
            {
                return resEvent;
            }

            long currentInCount = maxEvent.InCount;
            long currentOutCount = maxEvent.OutCount;

            if (IsEmptyEvent(minEvent) && !IsEmptyEvent(maxEvent))
            {
                //если начальное событие пустое, то мы подсчитываем только события, которые произошли с
                //начала минимального события
                if (maxEvent != minEvent1)
                {
                    // Example: empty baseline, minEvent1 In 5 and maxEvent In 12 give 7 entered,
                    // since the baseline's zero is subtracted afterwards.
                    currentInCount = maxEvent.InCount - minEvent1.InCount;
                    currentOutCount = maxEvent.OutCount - minEvent1.OutCount;
                }
                else
                {
                    // When both queries yield the same reference, at most one entry and one exit
                    // are counted.
                    currentInCount = Math.Min(maxEvent.InCount, 1);
                    currentOutCount = Math.Min(maxEvent.OutCount, 1);
                }
            }

            resEvent.SetEnteredCount(Math.Max(0, (int) (currentInCount - minEvent.InCount)));
            resEvent.SetExitedCount(Math.Max(0, (int) (currentOutCount - minEvent.OutCount)));
            resEvent.SetOccupancy(resEvent.GetEnteredCount() - resEvent.GetExitedCount());

            return resEvent;
        }

        /// <summary>
        /// Example: start at day 1 14:00 and end at day 3 09:00 local give day 1 14:00–24:00, all
        /// of day 2, and day 3 00:00–09:00. A single-day period gets both of its ends trimmed.
        /// </summary>
        private List<TimeInterval> GetAllDaysTimeIntervals(PeopleCountingScheduledReportSettings reportSettings)
        {
            var allTimeIntervals = new List<TimeInterval>();

            var dateCurrent = reportSettings.Period.StartTimeUtc.ToLocalTime().Date;
            while (dateCurrent <= reportSettings.Period.EndTimeUtc.ToLocalTime().Date)
            {
                allTimeIntervals.Add(new TimeInterval(dateCurrent, dateCurrent.AddDays(1)));
                dateCurrent = dateCurrent.AddDays(1);
            }

            var firstTimeInterval = allTimeIntervals.FirstOrDefault();

            if (firstTimeInterval != null)
            {
                firstTimeInterval.TimeFrom = reportSettings.Period.StartTimeUtc.ToLocalTime();
            }

            var lastTimeInterval = allTimeIntervals.LastOrDefault();

            if (lastTimeInterval != null)
            {
                // An end exactly at local midnight leaves a zero-length last interval, which
                // GetFilteredIntervals drops.
                lastTimeInterval.TimeTo = reportSettings.Period.EndTimeUtc.ToLocalTime();
            }

            return allTimeIntervals;
        }

        private List<TimeInterval> GetFilteredIntervals(IEnumerable<TimeInterval> allTimeIntervals,
            List<TimeInterval> timeIntervals)
        {
            var resIntervals = new List<TimeInterval>();

            // Days are the outer loop, so results stay in day order, and each day may add several
            // clipped pieces.
            foreach (var reportInterval in allTimeIntervals.Where(period => period.TimeFrom != period.TimeTo))
            {
                resIntervals.AddRange(timeIntervals
                    .Where(timeInterval => reportInterval.GetNormalizedInterval().IsIntersected(timeInterval))
                    .Select(timeInterval => reportInterval.GetIntersectedPeriod(timeInterval)));
            }

            return resIntervals;
        }

        /// <summary>
        /// Queries one camera's people-counting events between `from` and `to`, passing firstMax
        /// through to the request, and returns only the first returned event or null.
        /// </summary>
        private async Task<PeopleCountingEvent?> FindEventLastBefore(
            DateTime from,
            DateTime to,
            List<Guid> cameraIds,
            bool firstMax)
        {
            var findQuery = new FindSpecialEventsQueryEx(SelectedItemsHelper.Create(cameraIds), PeopleCountingEventGuid, SelectedItems<EventCategories>.CreateAll(), from, to, firstMax, 0, 1, null, null, true, null);
            var minEventQueryResult = await ReportFormatting.ArchiveSearch.FindSpecialEvents(GetArchive(), findQuery);

            PeopleCountingEvent? resPeopleCountingEvent = FirstPeopleCountingEvent(minEventQueryResult);

            return resPeopleCountingEvent;
        }

        private static DateTime AddPeriod(DateTime date, TimeSpan period)
        {
            return date + period;
        }

        /// <summary>
        /// Baselines on the last event before `from`, then fetches up to 10000 events in the range.
        /// It emits a point interval at each event where either counter rose past the last emitted
        /// totals. Example: baseline 10/8 and events 10/8, 12/8, 12/9 give intervals (2,0) and
        /// (0,1).
        /// </summary>
        private async Task<LocationReportData> CalculateReportPeriod(DateTime from,
                                                                     DateTime to,
                                                                     Guid cameraId,
                                                                     CancellationToken cancellationToken)
        {
            var result = new LocationReportData();


            var dateNow = from;
            var dateTo = to;

            var cameraIdList = new List<Guid> {cameraId};
            var minEvent = await CalculateOneDayReportPeriod(dateNow, cameraId);

            cancellationToken.ThrowIfCancellationRequested();

            var query = new FindSpecialEventsQueryEx(SelectedItemsHelper.Create(cameraIdList),
                PeopleCountingEventGuid,
                SelectedItems<EventCategories>.CreateAll(),
                dateNow,
                dateTo,
                true,
                0,
                10000,
                null,
                null,
                true,
                null);

            var rangeEvents = await ReportFormatting.ArchiveSearch.FindSpecialEvents(GetArchive(), query);

            cancellationToken.ThrowIfCancellationRequested();

            // No events in range yields an empty row, not zero-count intervals.
            if (rangeEvents?.Events == null || rangeEvents.Events.Length == 0)
            {
                return result;
            }

            var currentInCount = minEvent.GetInCount();
            var currentOutCount = minEvent.GetOutCount();

            for (var i = 0; i < rangeEvents.Events.Length; i++)
            {
                var rawEvent = (PeopleCountingEvent) rangeEvents.Events[i].RawEvent;
                var inCount = rawEvent.InCount - currentInCount;
                var outCount = rawEvent.OutCount - currentOutCount;

                if (inCount > 0 || outCount > 0)
                {
                    var timeIntervalSum = new PeopleCountInterval(rawEvent.EventTime,
                        rawEvent.EventTime,
                        inCount,
                        outCount);
                    result.GetIntervals().Add(timeIntervalSum);

                    // Totals advance only on emitted events, so readings with no rise are skipped
                    // rather than re-baselined.
                    currentInCount = rawEvent.InCount;
                    currentOutCount = rawEvent.OutCount;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the latest totals before `from` as an interval starting at DateTime.MinValue.
        /// Without an archive or any earlier event, it returns the interval built from `from`
        /// alone.
        /// </summary>
        private async Task<PeopleCountInterval> CalculateOneDayReportPeriod(DateTime from, Guid cameraId)
        {
            var cameraIdList = new List<Guid> {cameraId};
            var minTime = DateTime.MinValue;

            var query = new FindSpecialEventsQueryEx(SelectedItemsHelper.Create(cameraIdList),
                PeopleCountingEventGuid,
                SelectedItems<EventCategories>.CreateAll(),
                minTime,
                from,
                false,
                0,
                1,
                null,
                null,
                true,
                null);

            FindSpecialEventsResult? getMinQueryResult = null;
            if (GetArchive() != null)
            {
                getMinQueryResult = await ReportFormatting.ArchiveSearch.FindSpecialEvents(GetArchive(), query);
            }

            PeopleCountInterval result = new PeopleCountInterval(from);

            // Also guards against a first event with no payload before the cast below.
            if (getMinQueryResult?.Events == null || !getMinQueryResult.Events.Any() || getMinQueryResult.Events[0]?.RawEvent == null)
            {
                return result;
            }

            var minEvent = (PeopleCountingEvent) getMinQueryResult.Events[0].RawEvent;

            result = new PeopleCountInterval(minTime, from, minEvent.InCount, minEvent.OutCount);

            return result;
        }
    }
}
