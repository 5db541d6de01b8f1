extern alias tr027;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Gardalor.Archiving;
using Gardalor.RealTimeFrameProviding;
using Gardalor.ScheduledReports;
using Gardalor.ScheduledReports.Common;
using Gardalor.ScheduledReports.ReportResults;
using Gardalor.Analysis.TrackerNS;
using PeopleCounting.Common;
using PeopleCountingPlugin;
using Tests.PluginLoading;
using tr027::Tracking.Common.Events;
using Xunit;

namespace Tests.PeopleCounting
{
    public class PeopleCountingPluginTests
    {
        [Fact]
        public void LoadedPluginRegistersTheCountingEventsAndConvertsCounterUpdatesForClients()
        {
            var registry = PluginFolder.Load(null, "049_PeopleCountingPlugin");

            Assert.Equal("PeopleCounting.Common", registry.Plugins[new Guid("BD4BA924-5CDA-4214-AEE2-DE73C303A69C")].Name);
            Assert.Equal(new[] { "PcSelectionResultEvent", "PeopleCountingEvent", "CountersUpdatedEvent", "PeopleCountingCriticalFpsEvent",
                    "PeopleCountingZoneAlertEvent", "PeopleCountingZoneAlertPassedEvent", "ZoneCountUpdatedEvent" },
                registry.EventTypes.Select(t => t.Name));
            var converter = registry.FindEventConverter(registry.EventTypes.Single(t => t.Name == "CountersUpdatedEvent"));
            var dto = (PeopleCountersUpdatedEventDto)converter.Convert(new CountersUpdatedEvent(3, 2));
            Assert.Equal(3, dto.InCount);
            Assert.Equal(2, dto.OutCount);
            Assert.ThrowsAny<ArgumentException>(() => converter.Convert(new PeopleCountingZoneAlertEvent("Hall")));
            Assert.Equal("Too many people in zone Hall", new PeopleCountingZoneAlertEvent("Hall").GetDescription(null).GetCombinedText());
        }

        [Fact]
        public void CountsFileOfAPeriodIsReusedUntilTheNextPeriodStarts()
        {
            var folder = Path.Combine(Path.GetTempPath(), "pc-files-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var namer = new ReportFileNamer(PeopleCountingReportPeriodDuration.Hour, "Door_1", folder);
            var start = new DateTime(2026, 3, 5, 14, 7, 0, DateTimeKind.Local);

            var path = namer.GetFilePathForTime(start);
            Assert.Equal(Path.Combine(folder, "Counters_Door_1_05032026#14.csv"), path);
            File.WriteAllText(path, "");
            Assert.Equal(start.Date.AddHours(14), namer.ParsePeriodStart(path));
            Assert.Equal(path, namer.GetFilePathForTime(start.AddMinutes(50)));
            Assert.Equal(Path.Combine(folder, "Counters_Door_1_05032026#15.csv"), namer.GetFilePathForTime(start.AddMinutes(53)));
            Assert.True(ReportFileNamer.IsNewPeriod(new DateTime(2026, 1, 3), new DateTime(2026, 1, 5), PeopleCountingReportPeriodDuration.Week));
            Directory.Delete(folder, true);
        }
        [Fact]
        public void ScheduledReportTotalsTheArchivedCountsOfEachHour()
        {
            var channel = Guid.NewGuid();
            var end = new DateTime(2026, 3, 5, 12, 0, 0, DateTimeKind.Utc);
            var archive = new CountingArchive(channel, "Door", Tuple.Create(end.AddHours(-5), 10L, 4L), Tuple.Create(end.AddHours(-3), 12L, 5L), Tuple.Create(end.AddHours(-2), 15L, 7L));
            var settings = new PeopleCountingScheduledReportSettings
            {
                Period = new ReportPeriod(end, TimeSpan.FromHours(4)),
                ChannelIds = new List<Guid> { channel },
                Intervals = new List<Gardalor.Action_.TimeInterval>(),
                ScheduledReportType = ScheduledReportType.Table
            };

            var table = (HtmlTableReportResult)ScheduledReportService.GetInstance().RunReportAsync(settings, archive, Guid.NewGuid(), CancellationToken.None).Result;
            settings.ScheduledReportType = ScheduledReportType.Csv;
            var csv = (CsvReportResult)ScheduledReportService.GetInstance().RunReportAsync(settings, archive, Guid.NewGuid(), CancellationToken.None).Result;

            var body = table.HtmlFormattedStrings.Single();
            Assert.Contains("<b>Door</b>", body);
            Assert.Contains("In total: <b>5</b>", body);
            Assert.Contains("Out total: <b>3</b>", body);
            Assert.StartsWith("People counting", table.ResultSummary);
            Assert.Equal("Door", csv.CsvReports.Single().CameraName);
            Assert.Contains("From;To;In;Out", csv.CsvReports.Single().CsvString);

            // The same period for another channel is fetched again, not answered from the last report.
            var gate = Guid.NewGuid();
            settings.ChannelIds = new List<Guid> { gate };
            settings.ScheduledReportType = ScheduledReportType.Table;
            var other = (HtmlTableReportResult)ScheduledReportService.GetInstance().RunReportAsync(settings, new CountingArchive(gate, "Gate", Tuple.Create(end.AddHours(-1), 1L, 0L)), Guid.NewGuid(), CancellationToken.None).Result;
            Assert.Contains("<b>Gate</b>", other.HtmlFormattedStrings.Single());
        }
    }

    /// <summary>
    /// The archive's counting events of one channel (time, in and out totals), searched as the archive does.
    /// </summary>
    internal class CountingArchive : Gardalor.Common.IArchiveService
    {
        private readonly Guid _channel;
        private readonly string _name;
        private readonly List<Tuple<DateTime, long, long>> _events;

        public CountingArchive(Guid channel, string name, params Tuple<DateTime, long, long>[] events)
        {
            _channel = channel;
            _name = name;
            _events = events.ToList();
        }

        private class Stored : IArchiveEvent
        {
            public Stored(Guid channel, RawEvent rawEvent)
            {
                ChannelId = channel;
                RawEvent = rawEvent;
            }

            public Guid ChannelId { get; }
            public EventCategories EventCategory => EventCategories.Info;
            public RawEvent RawEvent { get; }
            public int Compare(object x, object y) => 0;
            public int CompareTo(object obj) => 0;
        }

        public System.ComponentModel.ISite Site { get; set; }
        public event EventHandler Disposed;
        public void Dispose() => Disposed?.Invoke(this, EventArgs.Empty);
        public List<Gardalor.Common.ChannelFilter> FindRecords(bool? isActive, bool includeHidden) => new List<Gardalor.Common.ChannelFilter>();
        public List<RawChannelInfo> GetChannelInfos(Guid? channelId) => new List<RawChannelInfo> { new RawChannelInfo(_channel, _name, "127.0.0.1") };

        public FindSpecialEventsResult FindSpecialEvents(Gardalor.Common.FindSpecialEventsRequest r)
        {
            if (r.SelectedEventTypeId != typeof(PeopleCountingEvent).GUID || !r.SelectedChannels.Items.Contains(_channel))
                return new FindSpecialEventsResult();
            var found = _events.Where(e => (r.StartTime == null || e.Item1 >= r.StartTime) && (r.FinishTime == null || e.Item1 <= r.FinishTime));
            found = r.IsSearchFromBegin ? found.OrderBy(e => e.Item1) : found.OrderByDescending(e => e.Item1);
            return new FindSpecialEventsResult(null, found.Skip(r.Offset).Take(r.Limit)
                .Select(e => (IArchiveEvent)new Stored(_channel, new PeopleCountingEvent { InCount = e.Item2, OutCount = e.Item3, EventTime = e.Item1 })).ToArray());
        }

        public FindSpecialEventsResult FindSpecialEventsPaged(Gardalor.Common.FindSpecialEventsRequest r) => FindSpecialEvents(r);

        public bool TryGetFrame(Guid channelId, DateTime time, out int width, out int height, out int format, out int stride, out byte[] data, out DateTime? frameTime, ArchiveFrameSearchDirection direction)
        {
            width = height = format = stride = 0;
            data = null;
            frameTime = null;
            return false;
        }

        public System.Threading.Tasks.Task<FindUnifiedLogEventsResult> FindUnifiedLogEventsAsync(Gardalor.Common.FindUnifiedLogEventsRequest request) =>
            System.Threading.Tasks.Task.FromResult<FindUnifiedLogEventsResult>(null);
    }
}
