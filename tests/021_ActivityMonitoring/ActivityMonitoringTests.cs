using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using ActivityMonitoring.Common;
using ActivityReporting;
using Gardalor.Archiving;
using OfficeOpenXml;
using Tests.FaceDetector;
using Xunit;

namespace Tests.ActivityMonitoring
{
    public class ActivityMonitoringTests
    {
        [Fact]
        public void LoadedPluginRegistersTheFourActivityEvents()
        {
            var registry = FaceDetectorTests.LoadPlugins("ActivityMonitoring.Common");

            Assert.Equal("Activity monitoring", registry.Plugins[new Guid("b054aba2-7301-4fed-880b-edbb64a5c882")].Name);
            Assert.Equal(new[] { "ActivityMonitoringActiveEvent", "ActivityMonitoringInactiveEvent", "ActivityMonitoringVisualisatorEvent", "ActivityMonitoringReportEvent" },
                registry.EventTypes.Select(t => t.Name));
        }

        [Fact]
        public void StoredSettingsReadBackThroughTheBinderAndZoneTimeIsClamped()
        {
            var settings = ActivityMonitoringSettings.DefaultSettings();
            var zone = settings.MonitoringZones.Single();
            Assert.Equal(TimeSpan.FromMinutes(1), zone.InactiveTime);
            zone.InactiveTime = TimeSpan.FromHours(9);
            Assert.Equal(TimeSpan.FromHours(8), zone.InactiveTime);

            byte[] data;
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, settings);
                data = stream.ToArray();
            }
            var read = (ActivityMonitoringSettings)new ActivityMonitoringDeserializer().Deserialize(data);

            Assert.Equal(settings.MonitoringZoneIds, read.MonitoringZoneIds);
            Assert.Equal(TimeSpan.FromHours(8), read.MonitoringZones[0].InactiveTime);
            Assert.Equal("Zone 1", read.MonitoringZones[0].Name);
        }

        [Fact]
        public void StillOpenActivityIsOneReportRowWithoutEnd()
        {
            Guid channel = Guid.NewGuid(), zone = Guid.NewGuid();
            var start = DateTime.UtcNow.AddHours(-1);
            var data = new ActivityDataSet(new List<ZoneCard> { new ZoneCard("Till", channel, zone) }, start, DateTime.UtcNow);
            // Active since 50 minutes ago and not over yet.
            data.periodsByChannel[channel][zone].Segments = new List<ActivityPeriod> { new ActivityPeriod { StartTime = start.AddMinutes(10), Stop = DateTime.MaxValue } };
            using (var book = new ExcelPackage())
            {
                new ActivityReportWriter(data, new List<RawChannelInfo> { new RawChannelInfo(channel, "Shop", "") }).FillWorkbook(book);
                var active = book.Workbook.Worksheets["Activity"];
                Assert.Equal(new object[] { "Till", "-", "-" }, new[] { active.Cells[3, 2].Value, active.Cells[3, 5].Value, active.Cells[3, 6].Value });
                Assert.Null(active.Cells[4, 1].Value);
            }
        }
    }
}
