using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ActivityMonitoring.Common;
using ActivityMonitoring.Common.Report;
using App.Client.PluginLoading;
using PluginContracts;
using Gardalor.Archiving;
using Gardalor.Common;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.ScheduledReports;
using Gardalor.ScheduledReports.ReportResults;
using OfficeOpenXml;
using Tests.FaceDetection;
using Tests.HeatMaps;
using MacroscopActivityMonitoring;
using ReportAnalysts;
using Tests.PluginLoading;
using Xunit;

namespace Tests.ActivityMonitorAnalyst
{
    public class ActivityMonitorTests
    {
        // A 20x10 grid zone covering the columns from..to.
        private static MonitoringZone Zone(string name, int from, int to)
        {
            var map = new byte[10, 20];
            for (var y = 0; y < 10; y++)
                for (var x = from; x <= to; x++)
                    map[y, x] = 1;
            return new MonitoringZone(map, name, TimeSpan.FromSeconds(2));
        }

        // The frame processor's change map with motion in the columns from..to (none when from < 0).
        private static FrameProcessor Motion(int from, int to)
        {
            var mask = new byte[10, 20];
            for (var y = 0; y < 10 && from >= 0; y++)
                for (var x = from; x <= to; x++)
                    mask[y, x] = 1;
            return new FrameProcessor(20, 10, mask, new List<ProcessorRegion>());
        }

        [Fact]
        public void LoadedAnalystTracksZoneActivityAndRaisesItsEvents()
        {
            var registry = PluginFolder.Load(null, "048_MacroscopActivityMonitoring");
            var analyst = (ReportGeneratorBase)Activator.CreateInstance(registry.AnalystTypes.Single());

            var settings = ActivityMonitoringSettings.DefaultSettings();
            settings.MonitoringZones = new List<MonitoringZone> { Zone("Till", 0, 9), Zone("Shelf", 10, 19) };
            var init = new AnalystInitialisation();
            init.StoredSettings.Settings = settings;
            analyst.Initialise(Guid.NewGuid(), new AnalystHost(), init);
            var events = new List<Tuple<RawEvent, bool>>();
            analyst.RaiseAnalystEvent = (e, alarm) => events.Add(Tuple.Create(e, alarm));

            var t0 = new DateTime(2026, 1, 1, 12, 0, 0);
            List<string> Frame(double seconds, FrameProcessor motion)
            {
                events.Clear();
                analyst.ProcessFrame(new ReportAnalysts.TimedFrame(new ImageFrame(20, 10, 60, new byte[600]), t0.AddSeconds(seconds)), motion, null);
                return events.Select(e => e.Item1.GetType().Name.Replace("ActivityMonitoring", "") + (e.Item2 ? "!" : "")).ToList();
            }

            // Motion in the till only: the first frame sends the overlay and report events of both
            // zones; the shelf, never moving, turns inactive (an alarm).
            Assert.Equal(new[] { "VisualisatorEvent", "ReportEvent", "VisualisatorEvent", "ReportEvent", "InactiveEvent!" }, Frame(0, Motion(0, 9)));
            // No motion: the till stands by within its 2 s, then turns inactive; motion makes it active again.
            Assert.Empty(Frame(1, Motion(-1, -1)));
            Assert.Equal(new[] { "InactiveEvent!" }, Frame(2.5, Motion(-1, -1)));
            Assert.Equal(new[] { "ActiveEvent" }, Frame(3, Motion(2, 3)));

            // Zones for the host: their ids and names.
            Assert.Equal(settings.MonitoringZones.Select(z => z.Id + " " + z.Name), analyst.CreateAnalystZones(settings).Select(z => z.Id + " " + z.Name));
            Assert.Empty(analyst.CreateAnalystZones(null));
        }
    
        [Fact]
        public void ReportOverATimeRangeIsAnXlsxOfTheStoredActivityEventsOfTheChannelsZones()
        {
            var registry = PluginFolder.Load(null, "048_MacroscopActivityMonitoring");
            var type = registry.AnalystTypes.Single();
            var settings = ActivityMonitoringSettings.DefaultSettings();
            settings.MonitoringZones = new List<MonitoringZone> { Zone("Till", 0, 9), Zone("Shelf", 10, 19) };
            // The server's configuration holds the channel with its stored zones; its archive the analyst's report events.
            var channel = new SecChannel { Id = Guid.NewGuid(), Name = "Shop" };
            channel.AnalystsSettings[type.GUID] = Gardalor.Util.SerializationHelper.Serialize(settings);
            var config = new FaceDetectionTests.Config();
            config.Common.ChannelsConfig.RootSecObject.channels.Add(channel);
            var stored = new List<IArchiveEvent>();
            var archive = Fake<IArchiveService>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["FindSpecialEvents"] = a =>
                {
                    var query = (FindSpecialEventsRequest)a[0];
                    return new FindSpecialEventsResult(null, stored.Where(e => query.SelectedChannels.Items.Contains(e.ChannelId) && e.RawEvent.GetType().GUID == query.SelectedEventTypeId
                        && e.RawEvent.EventTime >= query.StartTime && e.RawEvent.EventTime <= query.FinishTime).ToArray());
                },
                ["GetChannelInfos"] = a => new List<RawChannelInfo> { new RawChannelInfo(channel.Id, channel.Name, "") },
            });
            var host = new AnalystHost();
            host.SetConfiguration(new ServerSystemConfiguration(config));
            host.SetArchive(archive);
            var analyst = (ReportGeneratorBase)Activator.CreateInstance(type);
            var init = new AnalystInitialisation();
            init.StoredSettings.Settings = settings;
            analyst.Initialise(channel.Id, host, init);
            // Stored over the last minutes (a report event a minute): the till active 10 to 8 minutes ago, inactive 7 minutes ago.
            var now = DateTime.UtcNow;
            void Store(MonitoringZone zone, Activity activity, int minutesAgo) =>
                stored.Add(CoreEvent.CreateChannelEvent(channel.Id, new ActivityMonitoringReportEvent(zone.Id, activity) { EventTime = now.AddMinutes(-minutesAgo) }, null));
            foreach (var minutesAgo in new[] { 10, 9, 8, 7 })
            {
                Store(settings.MonitoringZones[0], minutesAgo > 7 ? Activity.Active : Activity.Inactive, minutesAgo);
                Store(settings.MonitoringZones[1], Activity.Inactive, minutesAgo);
            }

            var request = new ActivityMonitoringScheduledReportSettings
            {
                ChannelIds = new List<Guid> { channel.Id },
                ZoneIds = settings.MonitoringZones.Select(z => z.Id).ToList(),
                Period = new Gardalor.ScheduledReports.Common.ReportPeriod(DateTime.UtcNow.AddMinutes(1), TimeSpan.FromHours(1)),
                Intervals = new List<Gardalor.Action_.TimeInterval>(),
                ScheduledReportType = ScheduledReportType.Xlsx,
            };
            var report = (XlsxReportResult)((IScheduledReportGenerator)analyst).GenerateReportAsync(request, CancellationToken.None).Result;
            Assert.StartsWith("Activity monitoring ", report.ResultSummary);
            using (var book = new ExcelPackage(new MemoryStream(report.XlsxBytes.Single())))
            {
                // One active period: from the first active report to the inactive one.
                var active = book.Workbook.Worksheets["Activity"];
                Assert.Equal(new object[] { "Shop", "Till", now.AddMinutes(-10).ToLocalTime().ToString("g"), now.AddMinutes(-7).ToLocalTime().ToString("g") },
                    new[] { active.Cells[3, 1].Value, active.Cells[3, 2].Value, active.Cells[3, 4].GetValue<DateTime>().ToString("g"), active.Cells[3, 5].GetValue<DateTime>().ToString("g") });
                Assert.Null(active.Cells[4, 1].Value);
                // The shelf, never active, is inactive over the whole report period.
                var inactive = book.Workbook.Worksheets["Inactivity"];
                Assert.Contains("Shelf", Enumerable.Range(3, 4).Select(row => inactive.Cells[row, 2].Value as string));
            }

            // Another format is refused.
            request.ScheduledReportType = ScheduledReportType.Table;
            Assert.IsType<ArgumentOutOfRangeException>(Assert.Throws<AggregateException>(() => ((IScheduledReportGenerator)analyst).GenerateReportAsync(request, CancellationToken.None).Result).InnerException);
        }
    }
}
