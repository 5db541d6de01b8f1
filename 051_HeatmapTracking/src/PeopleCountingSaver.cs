/*
 * Turns the people-counting events stored in the archive for one channel into per-period CSV rows.
 * Tick is called repeatedly. Once a report period has passed, it fixes the period end on a whole
 * local minute and waits one more minute. Then ReadCounts queries the archive for the counters at
 * both ends, and AppendToFile writes the in, out and balance differences. Between ticks the fields
 * hold the counters that start the next period, the time the last period ended, and the start time
 * and path of the current file, which CountFileRotator replaces after each unload period.
 */
namespace HeatmapTracking {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Gardalor;
    using Gardalor.Analysis.TrackerNS;
    using Gardalor.Archiving;
    using Gardalor.RealTimeFrameProviding;
    using PluginContracts;
    internal class PeopleCountingSaver {
        private readonly ArchiveSearcher archiveSearcher;
        private readonly Guid channelId;
        private readonly CountsCsvWriter csvWriter;
        private readonly CountFileRotator fileRotator;
        private readonly PeopleCountingReportPeriodDuration reportPeriod;
        private readonly PeopleCountingReportPeriodDuration unloadPeriod;
        private string currentFilePath;
        /// <summary>
        /// Counters at the start of the next period to report. A Timestamp of DateTime.MinValue
        /// means they are not known yet, so ReadCounts first queries the archive for them.
        /// </summary>
        private CountSnapshot lastSnapshot;
        private DateTime lastReportTime;
        private DateTime fileStartTime;
        /// <summary>
        /// Set once a report period has elapsed and intervalEnd has been fixed. It stays set until
        /// that period is written or skipped, so later ticks keep the same end.
        /// </summary>
        private bool intervalPending;
        private DateTime intervalEnd;
        private bool saveEnabled;
        /// <summary>
        /// Only the first alert of the settings is read. With null settings, no alerts or saving
        /// switched off, the constructor returns before creating the writer and rotator. Tick does
        /// not check the flag itself, so it depends on those objects existing.
        /// </summary>
        public PeopleCountingSaver(ArchiveSession session, ArchiveSearcher searcher, ChannelSettings settings, Guid channelId) {
            if (settings == null || settings.Alerts.Count == 0) {
                this.SetSaveEnabled(false);
                return;
            }
            this.SetSaveEnabled(settings.Alerts[0].IsSavePCData);
            if (!this.GetSaveEnabled()) {
                return;
            }
            var path = settings.Alerts[0].PathToSavedPCData;
            this.reportPeriod = settings.Alerts[0].SavePCDataDuration;
            this.unloadPeriod = settings.Alerts[0].SavePCDataUnloadFrequency;
            this.fileStartTime = DateTime.UtcNow;
            this.lastReportTime = this.fileStartTime;
            this.archiveSearcher = searcher;
            this.channelId = channelId;
            var variant = settings.Alerts[0].PCVariant;
            this.csvWriter = new CountsCsvWriter(channelId, variant, session);
            this.intervalPending = false;
            this.intervalEnd = DateTime.UtcNow;
            // Marks the start counters as unknown, so the first ReadCounts call looks them up
            // before taking any difference.
            this.lastSnapshot.Timestamp = DateTime.MinValue;
            try {
                if (!Directory.Exists(path)) {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception e) {
                // A directory that cannot be created turns saving off and leaves fileRotator
                // unset.
                this.SetSaveEnabled(false);
                AppLog.GetCurrent()?.HandleError(e, $"Error trying to create a catalog {path} to save counting results");
                return;
            }
            this.fileRotator = new CountFileRotator(this.unloadPeriod, this.csvWriter.GetFileNamePrefix(), path);
        }
        public bool GetSaveEnabled() {
            return this.saveEnabled;
        }
        public void SetSaveEnabled(bool value) {
            this.saveEnabled = value;
        }
        /// <summary>
        /// The period check compares local times. Both the period end and lastReportTime are stored
        /// in UTC.
        /// </summary>
        public void Tick() {
            var nowUTC = DateTime.UtcNow;
            //first, check the interval duration
            if (!CountFileRotator.IsPeriodElapsed(nowUTC.ToLocalTime(), this.lastReportTime.ToLocalTime(), this.reportPeriod)) {
                return;
            }
            if (!this.intervalPending) {
                this.intervalPending = true;
                nowUTC = nowUTC.ToLocalTime();
                // The end is the current local time cut down to the whole minute, for example
                // 10:15:42 becomes 10:15:00, then stored as UTC.
                this.intervalEnd = new DateTime(nowUTC.Year, nowUTC.Month, nowUTC.Day, nowUTC.Hour, nowUTC.Minute, 0, DateTimeKind.Local).ToUniversalTime();
            }
            // nowUTC may just have been turned into local time above, so it is converted back
            // before being compared with the UTC end. With an end of 10:15:00, writing waits for a
            // tick at or after 10:16:00.
            if (!IsIntervalReached(this.intervalEnd, nowUTC.ToUniversalTime())) {
                return;
            }
            // The file name is chosen lazily on the first write, from the start time of the
            // current file.
            if (string.IsNullOrEmpty(this.currentFilePath)) {
                this.currentFilePath = this.fileRotator.GetCurrentFileName(this.fileStartTime);
            }
            List<CountSnapshot> counts;
            var startSnapshot = this.lastSnapshot;
            counts = this.ReadCounts(this.channelId, this.lastReportTime, this.intervalEnd, this.reportPeriod);
            // An empty result means an archive read failed. The period is still marked done below
            // and no row is written for it.
            if (counts != null && counts.Count > 0) {
                //saving the statistic
                if (!this.AppendToFile(counts, this.currentFilePath)) {
                    // The period stays pending from its start counters, so a later tick writes it again.
                    this.lastSnapshot = startSnapshot;
                    return;
                }
            }
            this.lastReportTime = this.intervalEnd;
            this.intervalPending = false;
            //check interval duration for file
            if (!CountFileRotator.IsPeriodElapsed(this.intervalEnd.ToLocalTime(), this.fileStartTime.ToLocalTime(), this.unloadPeriod)) {
                return;
            }
            this.fileStartTime = this.intervalEnd;
            this.currentFilePath = this.fileRotator.GetNextFileName(this.fileStartTime);
        }
        private static readonly TimeSpan MinimumInterval = new TimeSpan(0, 0, 1, 0);
        /// <summary>
        /// Used to hold writing until a full minute has passed since the fixed period end.
        /// </summary>
        private static bool IsIntervalReached(DateTime start, DateTime now) {
            return now - start >= MinimumInterval;
        }
        private static readonly Guid PeopleCountingEventType = typeof(PeopleCountingEvent).GUID;
        /// <summary>
        /// Returns at most one row, holding the difference between the counters at the end and at
        /// the start of the period. A failed read returns an empty list. If the end read fails,
        /// lastSnapshot keeps the old start, so the next row's difference also spans the period
        /// that was skipped.
        /// </summary>
        private List<CountSnapshot> ReadCounts(Guid channel, DateTime from, DateTime to, PeopleCountingReportPeriodDuration period) {
            var result = new List<CountSnapshot>();
            var channelIds = new List<Guid> { channel };
            var intervalFrom = from;
            var intervalTo = to;
            var searcher = this.archiveSearcher;
            var endSnapshot = new CountSnapshot { Timestamp = DateTime.MinValue };// it's the end-value for the interval
            if (this.lastSnapshot.Timestamp == DateTime.MinValue) {//it's the start-value for the interval
                var startFrom = intervalFrom - QueryMargin;
                var startTo = intervalTo;
                // The start lookup runs only when no start counters are cached. It searches from
                // one second before the period start up to its end. The counters of the first
                // event returned become the start values.
                var startResult = searcher.FindEvents(new ArchiveQuery(ArchiveFilters.FromItems(channelIds), PeopleCountingEventType, SelectedItems<EventCategories>.CreateAll(), startFrom, startTo, true, 0, 1, null, null, true, null));
                if (startResult?.Events != null && startResult.Events.Count() != 0) {
                    var startEvent = (PeopleCountingEvent)startResult.Events[0].RawEvent;
                    this.lastSnapshot.InCount = startEvent.InCount;
                    this.lastSnapshot.OutCount = startEvent.OutCount;
                    this.lastSnapshot.Timestamp = intervalFrom;
                }
                else {
                    AppLog.GetCurrent()?.WriteWarningMessage("PCCOUNT: Failed to read the values to start the interval;FromQ:" + intervalFrom.ToString() + "," + intervalFrom.ToBinary().ToString() + "; toQ:" + intervalTo.ToString() + "," + intervalTo.ToBinary().ToString());
                    return result;
                }
            }
            var endFrom = intervalFrom;
            // The end lookup widens the range by one second past the period end. It differs from
            // the start query in that one flag and takes the counters of the first event returned.
            var endTo = intervalTo + QueryMargin;
            var endResult = searcher.FindEvents(new ArchiveQuery(ArchiveFilters.FromItems(channelIds), PeopleCountingEventType, SelectedItems<EventCategories>.CreateAll(), endFrom, endTo, false, 0, 1, null, null, true, null));
            if (endResult?.Events != null && endResult.Events.Count() != 0) {
                var endEvent = (PeopleCountingEvent)endResult.Events[0].RawEvent;
                endSnapshot.InCount = endEvent.InCount;
                endSnapshot.OutCount = endEvent.OutCount;
                endSnapshot.Timestamp = intervalTo;
                AppLog.GetCurrent()?.WriteDebugMessage("request done. from:" + intervalFrom.ToString() + " to:" + intervalTo.ToString());
            }
            else {
                endSnapshot.Timestamp = DateTime.MinValue;
                AppLog.GetCurrent()?.WriteWarningMessage("PCCOUNT: Failed to read the values for the end of the interval;FromQ:" + intervalFrom.ToString() + "," + intervalFrom.ToBinary().ToString() + "; toQ:" + intervalTo.ToString() + "," + intervalTo.ToBinary().ToString());
                return result;
            }
            // For example, start In 120 and Out 100 with end In 135 and Out 104 gives in 15, out 4
            // and balance 11. The row is stamped with the period start.
            var inDelta = endSnapshot.InCount - this.lastSnapshot.InCount;
            var outDelta = endSnapshot.OutCount - this.lastSnapshot.OutCount;
            result.Add(new CountSnapshot { InCount = inDelta, OutCount = outDelta, Balance = inDelta - outDelta, Timestamp = intervalFrom });
            AppLog.GetCurrent()?.WriteDebugMessage("result; in:" + inDelta.ToString() + " out:" + outDelta.ToString());
            // The end counters become the start of the next period, so later periods need only one
            // archive query.
            if (endSnapshot.Timestamp != DateTime.MinValue) {
                this.lastSnapshot = endSnapshot;
            }
            return result;
        }
        /// <summary>
        /// The whole text is built first and written with one append. A header goes in only when
        /// the file does not exist yet.
        /// </summary>
        private bool AppendToFile(List<CountSnapshot> rows, string filePath) {
            var builder = new StringBuilder();
            if (!File.Exists(filePath)) {
                this.csvWriter.WriteHeader(builder);
            }
            this.csvWriter.WriteRows(builder, rows);
            try {
                using (var writer = new StreamWriter(filePath, true, Encoding.UTF8)) {
                    writer.Write(builder.ToString());
                    writer.Close();
                }
                return true;
            }
            catch (IOException e) {
                AppLog.GetCurrent()?.HandleError(e, $"Error trying to write counting results to {filePath}");
                return false;
            }
        }
        /// <summary>
        /// Widens the outer side of each archive query by one second.
        /// </summary>
        private static readonly TimeSpan QueryMargin = TimeSpan.FromSeconds(1);
    }
}
