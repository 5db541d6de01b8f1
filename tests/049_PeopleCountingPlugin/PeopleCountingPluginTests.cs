extern alias tr027;
using System;
using System.IO;
using System.Linq;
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
    }
}
