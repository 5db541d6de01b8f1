extern alias tr027;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonTools.Algorithms.Tracking;
using PluginContracts;
using Gardalor.Analysis;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.RealTimeFrameProviding;
using ChannelAnalysts;
using Tests.PluginLoading;
using tr027::Tracking.Common;
using tr027::Tracking.Common.Events;
using tr027::Tracking.Common.Events.StatusEvents;
using DetectionSubClasses = Gardalor.Analysis.TrackerNS.DetectionSubClasses;
using Xunit;

namespace Tests.TrackingPlugin
{
    // The health check reads the networks folder the 065 fixture lays out (discovery is process-wide).
    [Collection("NeuralNetworks")]
    public class TrackingPluginTests
    {
        [Fact]
        public void LoadedTrackerRaisesTrackLineCrossingZoneAndFpsEvents()
        {
            var log = new List<string>();
            var registry = PluginFolder.Load(log, "052_TrackingPlugin");
            Assert.Contains(log, l => l.StartsWith("Plug-in registered: Tracking.Server (72c46aa5-d44c-44d6-9fcf-45ab8f568274"));
            var tracker = (TrajectoryAnalystBase)Activator.CreateInstance(registry.AnalystTypes.Single(), true);
            Assert.Equal(Guid.Parse("8D265EBF-BE7A-4370-A131-4EDEB60E12C3"), tracker.GetModuleId());
            Assert.Equal(VAPixelFormat.BGRA32, tracker.GetPixelFormat());
            Assert.Equal(2, tracker.GetHealthStatus()); // the tracking network (Common36) runs on the CPU here

            // A line down the middle (both directions) and a zone over the right part of the frame.
            var line = new TrackingAlertZone(Guid.NewGuid(), "Middle line", AlertZoneType.LineIntersection,
                new List<Point> { new Point(0.5, 0), new Point(0.5, 1) }, AlertZoneDirection.Both, 30, DetectionClasses.Nothing, DetectionSubClasses.Nothing);
            var zone = new TrackingAlertZone(Guid.NewGuid(), "Right side", AlertZoneType.MovingInZone,
                new List<Point> { new Point(0.6, 0), new Point(1, 0), new Point(1, 1), new Point(0.6, 1) }, AlertZoneDirection.Both, 30, DetectionClasses.Nothing, DetectionSubClasses.Nothing);
            var settings = new TrackingChannelSettings(new List<TrackingAlertZone> { line, zone }, new Rect(0, 0, 0.01, 0.01), new Rect(0, 0, 0.9, 0.9), new GUISDK.ZoneBase((byte[,])null), false);
            var init = new AnalystInitialisation();
            init.StoredSettings.Settings = settings;
            tracker.Initialise(Guid.NewGuid(), new AnalystHost(), init);
            var events = new List<Tuple<RawEvent, bool>>();
            tracker.RaiseAnalystEvent = (e, alarm) => events.Add(Tuple.Create(e, alarm));

            // An object moving left to right across the line into the zone, at 5 fps.
            var t0 = new DateTime(2026, 1, 1, 12, 0, 0);
            var trajectory = new Trajectory();
            for (var i = 0; i < 5; i++)
                trajectory.AddNode(new TrajectoryNode(new Rect(0.3 + 0.1 * i, 0.45, 0.1, 0.1), t0.AddMilliseconds(200 * i), null, false), false);
            var frame = new TimedFrame(new ImageFrame(4, 4, 12, new byte[48]), t0.AddMilliseconds(800));
            tracker.ProcessTrajectories(frame, null, new DetectionTrackingOutput(0, 5, new Trajectory[0], new[] { trajectory }));

            Assert.Equal(new[] { "TrackResolveEvent", "TrackAlertSaveableEvent!", "TrackAlertSaveableEvent!", "FpsEvent" },
                events.Select(e => e.Item1.GetType().Name + (e.Item2 ? "!" : "")));
            var crossing = (TrackAlertEvent)events[1].Item1;
            Assert.Equal(AlertZoneType.LineIntersection, crossing.AlertType);
            Assert.Equal(t0.AddMilliseconds(400), crossing.EventTime); // the node past the line
            Assert.Equal("Right side", ((TrackAlertEvent)events[2].Item1).Comment);
            Assert.True(((FpsEvent)events[3].Item1).IsLow); // below 10 fps

            // A module whose files are missing: only its status event, no tracking.
            events.Clear();
            tracker.ProcessTrajectories(frame, null, new DetectionTrackingOutput(AnalystStatusCodes.NotInstalled, 5, new Trajectory[0], new[] { trajectory }));
            Assert.Equal(new[] { "ModuleNotInstalledEvent" }, events.Select(e => e.Item1.GetType().Name));
        }

        [Fact]
        public void WithClassesSetOnlyMovingObjectsOfThoseClassesAlert()
        {
            var line = new TrackingAlertZone(Guid.NewGuid(), "Middle line", AlertZoneType.LineIntersection,
                new List<Point> { new Point(0.5, 0), new Point(0.5, 1) }, AlertZoneDirection.Both, 30, DetectionClasses.Person, DetectionSubClasses.Nothing);
            var zone = new TrackingAlertZone(Guid.NewGuid(), "Right side", AlertZoneType.MovingInZone,
                new List<Point> { new Point(0.6, 0), new Point(1, 0), new Point(1, 1), new Point(0.6, 1) }, AlertZoneDirection.Both, 30, DetectionClasses.Person, DetectionSubClasses.Nothing);
            var settings = new TrackingChannelSettings(new List<TrackingAlertZone> { line, zone }, new Rect(0, 0, 0.01, 0.01), new Rect(0, 0, 0.9, 0.9), new GUISDK.ZoneBase((byte[,])null), false);
            var t0 = new DateTime(2026, 1, 1, 12, 0, 0);
            Func<string, double, double, string> alertsFor = (label, start, step) =>
            {
                var trajectory = new Trajectory();
                for (var i = 0; i < 5; i++)
                    trajectory.AddNode(new TrajectoryNode(new Rect(start + step * i, 0.45, 0.1, 0.1), t0.AddMilliseconds(200 * i),
                        new DetectionAndTrackingData(label, 0, null, null, null, VehicleCategories.None, null), false), false);
                return string.Join(",", new global::TrackingPlugin.AlertZoneDispatcher(settings, true).GetEvents(trajectory).Select(e => ((TrackAlertEvent)e).Comment));
            };
            Assert.Equal("Middle line,Right side", alertsFor("person", 0.3, 0.1)); // walks across the line into the zone
            Assert.Equal("", alertsFor("car", 0.3, 0.1)); // a class the zones do not watch
            Assert.Equal("", alertsFor("person", 0.8, 0)); // stands still in the zone: stuck, skipped
        }

        [Fact]
        public void DwellZoneAlertsOnceTheObjectHasStayedItsTime()
        {
            var zone = new TrackingAlertZone(Guid.NewGuid(), "Door", AlertZoneType.LongTimeZoneMoving,
                new List<Point> { new Point(0, 0), new Point(0.5, 0), new Point(0.5, 1), new Point(0, 1) }, AlertZoneDirection.Both, 2, DetectionClasses.Nothing, DetectionSubClasses.Nothing);
            var settings = new TrackingChannelSettings(new List<TrackingAlertZone> { zone }, new Rect(0, 0, 0.01, 0.01), new Rect(0, 0, 0.9, 0.9), new GUISDK.ZoneBase((byte[,])null), false);
            var alerts = new global::TrackingPlugin.AlertZoneDispatcher(settings, false);

            // An object standing in the zone, seen every 500 ms: alerts from 2 s on, the first saveable.
            var t0 = new DateTime(2026, 1, 1, 12, 0, 0);
            var trajectory = new Trajectory();
            var raised = new List<string>();
            for (var i = 0; i < 7; i++)
            {
                trajectory.AddNode(new TrajectoryNode(new Rect(0.2, 0.4, 0.1, 0.2), t0.AddMilliseconds(500 * i), null, false), false);
                raised.Add(string.Join(",", alerts.GetEvents(trajectory).Select(e => e.GetType().Name)));
            }
            Assert.Equal(new[] { "", "", "", "", "TrackAlertSaveableEvent", "TrackAlertEvent", "TrackAlertEvent" }, raised);
        }
    }
}
