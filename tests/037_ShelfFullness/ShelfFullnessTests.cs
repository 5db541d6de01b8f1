using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using App.Client.PluginLoading;
using global::Gardalor.RealTimeFrameProviding;
using SerializationMarkers;
using ShelfFullness.Common;
using ShelfFullness.Common.Events;
using ShelfFullness.Plugin;
using Tests.FaceDetector;
using Xunit;
using WPoint = System.Windows.Point;

namespace Tests.ShelfFullness
{
    public class ShelfFullnessTests
    {
        [Fact]
        public void LoadedPluginRegistersItsThreeEventTypes()
        {
            var registry = FaceDetectorTests.LoadPlugins("037_ShelfFullness");

            var plugin = registry.Plugins[new Guid("109292DA-8B30-45B7-8A4E-A742D8999D5F")];
            Assert.Equal("Shelf fullness", plugin.Name);
            Assert.Equal("Contoso Vision Ltd.", plugin.Manufacturer);
            Assert.Equal(new[] { "ShelfVisualizationEvent", "ShelfAlertEvent", "ShelfStateEvent" }, registry.EventTypes.Select(t => t.Name));
            PluginLogger.LogInfo("logger set by Initialize");
        }

        [Fact]
        public void EventsRaisedIntoTheFlowAreSavedAndDescribedAsTheirAttributesSay()
        {
            var flow = new PluginEventFlow();
            var raised = new List<RawEvent>();
            flow.Raised += (channel, e, alarm) => raised.Add(e);
            var zone = Guid.NewGuid();
            var time = new DateTime(2026, 5, 1, 10, 0, 0, DateTimeKind.Utc);
            flow.Raise(Guid.NewGuid(), new ShelfAlertEvent(zone, "Bakery", 35, time), true);
            flow.Raise(Guid.NewGuid(), new ShelfStateEvent(zone, 35, time), false);
            flow.Raise(Guid.NewGuid(), new ShelfVisualizationEvent(new ZoneInfo(zone, "Bakery", new[] { new WPoint(0, 0) }, 35, false, new System.Windows.Rect(0, 0, 1, 1))), false);

            var alert = raised[0].GetType().GetCustomAttribute<EventSaveable>();
            Assert.Equal(EventSaveMode.Archive, alert.SaveMode);
            Assert.Equal("ShelfAlert", alert.DatabaseUniqueName);
            Assert.Equal("Shelf name: Bakery. Fullness: 35%", raised[0].GetDescription(null).GetCombinedText());
            var state = raised[1].GetType().GetCustomAttribute<EventSaveable>();
            Assert.Equal(EventSaveMode.ArchiveImmediately, state.SaveMode);
            Assert.Equal("ShelfState", state.DatabaseUniqueName);
            Assert.True(raised[1].GetType().IsDefined(typeof(EventNotUseInScenarios)));
            Assert.Null(raised[2].GetType().GetCustomAttribute<EventSaveable>());
            Assert.Equal(time, raised[1].EventTime);
        }

        [Fact]
        public void ZoneKeepsTheEmptyShelfPictureAndSettingsStartEmpty()
        {
            Assert.Empty(ShelfFullnessSettings.DefaultSettings().DetectionZones);
            var pixels = Enumerable.Range(0, 2 * 2 * 3).Select(i => (byte)i).ToArray();
            var points = new[] { new WPoint(0, 0), new WPoint(1, 1) };
            var zone = new ShelfFullnessZone(Guid.NewGuid(), points, "Dairy", Threshold.Threshold60, CheckInterval.CheckInterval10Sec,
                new PixelImage(2, 2, pixels, DateTime.UtcNow, 24, 6), new Size(640, 480));
            points[0] = new WPoint(5, 5);

            Assert.Equal(pixels, zone.EmptyShelf.GetBytes());
            Assert.Equal(2, zone.EmptyShelf.Width);
            Assert.Equal(new WPoint(0, 0), zone.PolygonPoints[0]);
            Assert.Null(new ShelfFullnessZone(Guid.NewGuid(), points, "x", Threshold.Threshold20, CheckInterval.CheckInterval5Sec, null, Size.Empty).EmptyShelf);
        }

        [Fact]
        public void HelpersConvertOptionsAndScaleToFit()
        {
            Assert.Equal(60, SettingsConverter.ThresholdToPercent(Threshold.Threshold60));
            Assert.Equal(40, SettingsConverter.ThresholdToPercent((Threshold)99));
            Assert.Equal(15, SettingsConverter.CheckIntervalToSeconds(CheckInterval.CheckInterval15Sec));
            Assert.Equal(30, SettingsConverter.CheckIntervalToSeconds((CheckInterval)99));
            Assert.Equal(new Size(800, 450), ScaleUtility.ScaleToFit(new Size(1920, 1080), 800));
            Assert.Equal(new Size(450, 800), ScaleUtility.ScaleToFit(new Size(1080, 1920), 800));
            Assert.Equal(new Size(300, 200), ScaleUtility.ScaleToFit(new Size(300, 200), 800));
        }
    }
}
