extern alias tr027;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using CommonTools.Algorithms.Tracking;
using AlertType = Gardalor.Analysis.TrackerNS.AlertType;
using Direction = Gardalor.Analysis.TrackerNS.Direction;
using DetectionSubClasses = Gardalor.Analysis.TrackerNS.DetectionSubClasses;
using Gardalor.Analysis.VideoAnalysts;
using Tests.FaceDetector;
using tr027::Gardalor.Analysis.TrackerNS;
using tr027::Tracking.Common;
using tr027::Tracking.Common.Events;
using tr027::Tracking.Runtime;
using TrackingHost = tr027::Tracking.Runtime.ModuleHost;
using ChannelSettings = Gardalor.Analysis.TrackerNS.ChannelSettings;
using AlertSettings = Gardalor.Analysis.TrackerNS.AlertSettings;
using ObjectClasses = Gardalor.Analysis.TrackerNS.ObjectClasses;
using Xunit;

namespace Tests.Tracking
{
    public class TrackingTests
    {
        [Fact]
        public void LoadedModuleRegistersTheTrackingEventsAndHoldsItsHostServices()
        {
            var registry = FaceDetectorTests.LoadPlugins("027_Tracking");

            Assert.Equal("Tracking.Common", registry.Plugins[new Guid("FF28C80B-CCAF-4F57-82A6-3C8079771005")].Name);
            Assert.Equal(new[] { "TrackElementEvent", "TrackElementExEvent", "TrackResolveEvent", "TrackAlertEvent", "TrackAlertSaveableEvent", "TrackAlertZoneElementEvent" },
                registry.EventTypes.Select(t => t.Name));
            Assert.Same(registry, TrackingHost.GetHost());
            Assert.NotNull(TrackingHost.GetServices());
            Assert.Same(TrackingHost.GetLogger(), LogFacade.backend);
            LogFacade.ForwardNotice("tracking started");
        }

        [Fact]
        public void GpuFailureEventIsFoundByItsOwnTypeGuid()
        {
            var types = new[] { typeof(tr027::Tracking.Common.Events.StatusEvents.StatusEvent), typeof(tr027::Tracking.Common.Events.StatusEvents.GpuNotWorkingEvent) };

            var found = new global::Gardalor.PluginHosting.PluginRegistry(null).FindType(types, typeof(tr027::Tracking.Common.Events.StatusEvents.GpuNotWorkingEvent).GUID);

            Assert.Equal(types[1], found);
        }

        [Fact]
        public void DefaultSettingsHoldOneZoneForPeopleAndVehiclesAndTheTrackingOptionsFollowTheMode()
        {
            var settings = TrackingChannelSettings.GetDefaultSettings();

            var zone = Assert.Single(settings.Alerts);
            Assert.Equal(AlertZoneType.MovingInZone, zone.Type);
            Assert.Equal(30, zone.Time);
            Assert.Equal(DetectionClasses.Person | DetectionClasses.Vehicle, zone.DetectionClasses);
            Assert.Equal(new Rect(0.1, 0.1, 0.05, 0.05), settings.MinObjectSize, new RectNear());
            Assert.False(settings.UseAdvancedTracking);
            Assert.False(settings.GetDetectionAndTrackingOptions.HasFlag(CommonTools.DetectionAndTracking.DetectionAndTrackingOptions.Tracking));
            var advanced = new TrackingChannelSettings(settings.Alerts, settings.MinObjectSize, settings.MaxObjectSize, settings.Zone, true);
            Assert.True(advanced.GetDetectionAndTrackingOptions.HasFlag(CommonTools.DetectionAndTracking.DetectionAndTrackingOptions.Tracking));
        }

        [Fact]
        public void StoredOldSettingsAreMigratedAndOtherObjectsComeBackAsTheyAre()
        {
            var old = new ChannelSettings { ObjectClasses = ObjectClasses.Person | ObjectClasses.Smoke, UseAdvancedTracking = true };
            var id = Guid.NewGuid();
            old.Alerts.Add(new AlertSettings { ProcessorGuid = id, Name = "Gate", AlertType = AlertType.LineIntersection, Direction = Direction.DirectionSecond,
                Points = new List<Point> { new Point(0.1, 0.5), new Point(0.9, 0.5) }, Time = 12 });
            var serializer = new LegacySettingsSerializer();

            var migrated = Assert.IsType<TrackingChannelSettings>(serializer.Deserialize(Serialize(old)));

            var zone = Assert.Single(migrated.Alerts);
            Assert.Equal(new object[] { id, "Gate", AlertZoneType.LineIntersection, AlertZoneDirection.DirectionSecond, 12, DetectionClasses.Person | DetectionClasses.NN_Smoke },
                new object[] { zone.ZoneId, zone.Name, zone.Type, zone.Direction, zone.Time, zone.DetectionClasses });
            Assert.True(migrated.UseAdvancedTracking);

            var empty = (TrackingChannelSettings)serializer.Deserialize(Serialize(new ChannelSettings { ObjectClasses = ObjectClasses.Vehicle }));
            Assert.Equal(DetectionClasses.Vehicle, Assert.Single(empty.Alerts).DetectionClasses);
            Assert.Equal("kept", serializer.Deserialize(Serialize("kept")));
        }

        [Fact]
        public void ZoneEventCarriesItsZoneSettingsAsStoredBytes()
        {
            var zone = new TrackingAlertZone(Guid.NewGuid(), "Door", AlertZoneType.LongTimeZoneMoving, new List<Point> { new Point(0, 0), new Point(1, 0), new Point(1, 1) },
                AlertZoneDirection.Both, 7, DetectionClasses.Person, DetectionSubClasses.Person);

            var e = new TrackAlertZoneElementEvent { AlertZoneID = zone.ZoneId, Settings = zone };

            Assert.Equal(new object[] { zone.ZoneId, "Door", 7, 3 }, new object[] { e.Settings.ZoneId, e.Settings.Name, e.Settings.Time, e.Settings.Points.Count });
        }

        [Fact]
        public void DebugFolderAndSingleGpuAreReadFromMarkerFilesInTheWorkingFolder()
        {
            var cwd = Environment.CurrentDirectory;
            var dir = Path.Combine(Path.GetTempPath(), "gardalor-tr-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                Environment.CurrentDirectory = dir;
                Assert.False(DebugFlags.GetDebugFolder().Item1);
                File.WriteAllText("TRDEBUG", Path.Combine(dir, "dump"));
                File.WriteAllText("TRSINGLEGPU", "");
                Assert.Equal(Path.Combine(dir, "dump"), DebugFlags.GetDebugFolder().Item2);
                Assert.True(Directory.Exists(Path.Combine(dir, "dump")) && DebugFlags.IsSingleGpu());
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }

        private static byte[] Serialize(object value)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, value);
                return stream.ToArray();
            }
        }

        private class RectNear : IEqualityComparer<Rect>
        {
            public bool Equals(Rect a, Rect b) => Math.Abs(a.X - b.X) + Math.Abs(a.Y - b.Y) + Math.Abs(a.Width - b.Width) + Math.Abs(a.Height - b.Height) < 1e-6;
            public int GetHashCode(Rect r) => 0;
        }
    }
}
