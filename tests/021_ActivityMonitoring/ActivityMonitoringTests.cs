using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using ActivityMonitoring.Common;
using ActivityReporting;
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
    }
}
