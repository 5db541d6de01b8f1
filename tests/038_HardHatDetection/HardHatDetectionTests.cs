using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using CommonTools.Algorithms.Tracking;
using Gardalor.RealTimeFrameProviding;
using HardHatDetection.Common;
using HardHatDetection.Common.Events;
using Plugin.Integration;
using Tests.FaceDetector;
using Xunit;

namespace Tests.HardHatDetection
{
    public class HardHatDetectionTests
    {
        /// <summary>Zone names as the server's converter gives them: one known zone.</summary>
        private class ZoneNames : RealProxy
        {
            private readonly Guid _zone;
            public ZoneNames(Guid zone) : base(typeof(IToStringConverter)) { _zone = zone; }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var args = call.Args;
                var known = (Guid)args[0] == _zone;
                args[1] = known ? "Gate 3" : null;
                return new ReturnMessage(known, args, args.Length, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void LoadedPluginRegistersItsEventsAndKeepsTheHostServices()
        {
            var registry = FaceDetectorTests.LoadPlugins("038_HardHatDetection");

            Assert.Equal("HardHatDetection.Common", registry.Plugins[new Guid("C06A8906-7E9B-446B-B0DC-2D9FF537919C")].Name);
            Assert.Equal(new[] { "TrajectoryStateVisualizationEvent", "HardHatDetectionAlertEvent", "ModuleNotInstalledEvent", "NnEngineNotInitializedEvent" },
                registry.EventTypes.Select(t => t.Name));
            Assert.NotNull(SafetyGearRegistrar.GetHost());
            Assert.Equal(Path.Combine(SafetyGearRegistrar.GetHost().BaseDirectory, "SafetyGear"), SafetyGearRegistrar.GetSafetyGear());
            Assert.NotNull(SafetyGearRegistrar.GetEvents());
        }

        [Fact]
        public void AlarmDescribesViolationZoneTypeAndZoneName()
        {
            var zone = Guid.NewGuid();
            var converter = (IToStringConverter)new ZoneNames(zone).GetTransparentProxy();

            var alarm = new HardHatDetectionAlertEvent(new Rect(0.1, 0.1, 0.2, 0.2), zone, AlertZoneType.MovingInZone, ViolationType.NoSafetyVest);
            Assert.Equal("No safety vest. Moving in zone: \"Gate 3\"", alarm.GetDescription(converter).GetCombinedText());

            var unknown = new HardHatDetectionAlertEvent(new Rect(), Guid.NewGuid(), AlertZoneType.LineIntersection, ViolationType.NoHardHat);
            Assert.Equal("No hard hat. Line crossing: \"Unknown zone\"", unknown.GetDescription(converter).GetCombinedText());
        }

        [Fact]
        public void DefaultSettingsWatchTheWholeFrameForHardHatsAndMapToTrackerFlags()
        {
            var settings = ChannelSpecificSettings.GetDefaultSettings();

            var info = Assert.Single(settings.AlertInfos);
            Assert.True(info.DetectHardHats);
            Assert.False(info.DetectSafetyVests);
            Assert.False(info.DetectClothesColor);
            Assert.Equal(AlertZoneType.MovingInZone, info.AlertZone.Type);
            Assert.Equal(DetectionAndTrackingOptions.FullFrame | DetectionAndTrackingOptions.BasicTracking | DetectionAndTrackingOptions.SkipSmallRects,
                settings.GetDetectionAndTrackingOptions);
        }

        [Fact]
        public void StoredSettingsAreReadInOldAndCurrentFormat()
        {
            var deserializer = new ChannelSettingsDeserializer();
            var current = ChannelSpecificSettings.GetDefaultSettings();

            var read = Assert.IsType<ChannelSpecificSettings>(deserializer.Deserialize(Serialize(current)));
            Assert.Equal(current.MaxObjectSize, read.MaxObjectSize);
            Assert.Equal(current.AlertInfos[0].AlertZone.ZoneId, read.AlertInfos[0].AlertZone.ZoneId);

            var oldType = typeof(ChannelSpecificSettings).Assembly.GetType("HardHatDetection.Common.ObsoleteChannelSettings");
            var old = oldType.GetMethod("GetDefaultSettings").Invoke(null, null);
            var upgraded = Assert.IsType<ChannelSpecificSettings>(deserializer.Deserialize(Serialize(old)));
            Assert.Equal(new Rect(0.3, 0.5, 0.2, 0.5), upgraded.MaxObjectSize);
            Assert.True(Assert.Single(upgraded.AlertInfos).DetectHardHats);
        }

        private static byte[] Serialize(object value)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, value);
                return stream.ToArray();
            }
        }
    }
}
