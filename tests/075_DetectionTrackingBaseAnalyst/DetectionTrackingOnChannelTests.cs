extern alias tr027;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using App.Client.PluginLoading;
using CommonTools.Algorithms.Tracking;
using CommonTools.DetectionAndTracking;
using DetectionTrackingBaseAnalyst;
using PluginContracts;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using Tests.PluginLoading;
using tr027::Tracking.Common;
using tr027::Tracking.Common.Events;
using Xunit;
using DetectionSubClasses = Gardalor.Analysis.TrackerNS.DetectionSubClasses;

namespace Tests.DetectionTrackingBaseAnalyst
{
    // The server's analyst kinds (045 AnalystFeeder) run the detection module (075) and the tracker (052) on a
    // channel's decoded pictures; the module folder is the 065 fixture's.
    [Collection("NeuralNetworks")]
    public class DetectionTrackingOnChannelTests
    {
        private static readonly Guid Module = new Guid("8D265EBF-BE7A-4370-A131-4EDEB60E12C3");
        private static readonly Guid Tracker = new Guid("86C4DA90-11F3-4EF6-9420-8EAEB1D565A0");

        [Serializable]
        private sealed class Options : ColorTools.IDetectionOptionsProvider
        {
            public DetectionAndTrackingOptions GetDetectionAndTrackingOptions { get; set; }
        }

        // 320x240 grey BGR picture with a red 16x40 marker at (x, 100).
        private static ImageFrame Picture(int x)
        {
            var data = new byte[320 * 240 * 3];
            for (int row = 0; row < 240; row++)
                for (int col = 0; col < 320; col++)
                {
                    bool marker = col >= x && col < x + 16 && row >= 100 && row < 140;
                    int o = (row * 320 + col) * 3;
                    data[o] = data[o + 1] = marker ? (byte)0 : (byte)128;
                    data[o + 2] = marker ? (byte)255 : (byte)128;
                }
            return new ImageFrame(320, 240, 960, data);
        }

        private static TrackingChannelSettings TrackerSettings()
        {
            var line = new TrackingAlertZone(Guid.NewGuid(), "Middle line", AlertZoneType.LineIntersection,
                new List<Point> { new Point(0.5, 0), new Point(0.5, 1) }, AlertZoneDirection.Both, 30, DetectionClasses.Person, DetectionSubClasses.Nothing);
            var zone = new TrackingAlertZone(Guid.NewGuid(), "Right side", AlertZoneType.MovingInZone,
                new List<Point> { new Point(0.6, 0), new Point(1, 0), new Point(1, 1), new Point(0.6, 1) }, AlertZoneDirection.Both, 30, DetectionClasses.Person, DetectionSubClasses.Nothing);
            return new TrackingChannelSettings(new List<TrackingAlertZone> { line, zone }, new Rect(0, 0, 0.01, 0.01), new Rect(0, 0, 0.9, 0.9), new GUISDK.ZoneBase((byte[,])null), true);
        }

        [Fact]
        public void DetectionsAndTrajectoriesFollowTheMarkerAndTheTrackerAlertsOnThem()
        {
            var registry = PluginFolder.Load(null, "075_DetectionTrackingBaseAnalyst", "052_TrackingPlugin");
            var events = new List<string>();
            var channel = new SecChannel { Id = Guid.NewGuid() };
            channel.Zones.Add(new MDZoneDef { MinObjWidth = 0.05f, MinObjHeight = 0.05f });
            channel.AttachedAnalysts.AddRange(new[] { Module, Tracker });
            var start = new DateTime(2026, 1, 1, 12, 0, 0);
            using (var feeder = new AnalystFeeder(registry, (id, e, alarm) => { lock (events) events.Add(e.GetType().Name + (e is TrackAlertEvent alert ? " " + alert.Comment : "")); }))
            {
                // The module's own channel setting: its dependents' options (the classic person detector, tracking).
                var detection = new List<object> { new Options { GetDetectionAndTrackingOptions = DetectionAndTrackingOptions.DetectingHumanOpenCv | DetectionAndTrackingOptions.Tracking } };
                feeder.Start(new[] { new AnalystChannelSetting(channel.Id, Module, detection) { Channel = channel }, new AnalystChannelSetting(channel.Id, Tracker, TrackerSettings()) { Channel = channel } });

                // The marker walks right, 8 px a frame at 10 fps, across the middle line into the right side.
                for (int i = 0; i < 30; i++)
                {
                    feeder.OnFrame(new ChannelAnalysisFrame(channel.Id, start.AddMilliseconds(100 * i), Picture(40 + 8 * i), new[] { new Rect((40 + 8 * i) / 320.0, 100 / 240.0, 16 / 320.0, 40 / 240.0) }));
                    Thread.Sleep(40);
                }
                var deadline = DateTime.UtcNow.AddSeconds(20);
                while (DateTime.UtcNow < deadline && !Raised(events, "TrackAlertSaveableEvent Right side"))
                    Thread.Sleep(100);

                // The module's result of the last picture: its object box on the 32x24 grid is the motion object.
                long taken = 0;
                DetectionAndTrackingBaseData result = null;
                while (DateTime.UtcNow < deadline && (result == null || result.MotionObjects.Count != 1 || result.MotionObjects[0].GetMinX() != 27))
                {
                    if (AnalystModuleOutputs.TryTakeNewer(channel.Id, Module, ref taken, out var output))
                        result = Assert.IsType<DetectionAndTrackingBaseData>(output);
                    Thread.Sleep(50);
                }
                Assert.Equal(new short[] { 27, 28 }, Assert.Single(result.MotionObjects).XBlocks.Distinct().OrderBy(x => x).ToArray());
                var trajectory = Assert.Single(result.Trajectories);
                Assert.True(trajectory.Nodes.Count >= 20);
                Assert.InRange(trajectory.Nodes.Last().ObjRect.X * 320, 40 + 8 * 29 - 8, 40 + 8 * 29 + 8);
                Assert.Equal("person", ((DetectionAndTrackingData)Trajectory.GetLastNodeCreatedFromDetection(trajectory).Data).RawLabel);
                lock (events)
                {
                    Assert.Contains("TrackResolveEvent", events);
                    Assert.Contains("FpsEvent", events);
                    Assert.Contains("TrackAlertSaveableEvent Middle line", events);
                    Assert.Contains("TrackAlertSaveableEvent Right side", events);
                }
            }

            // Without a setting of its own the module takes the options of the channel's other analysts: the tracker's
            // ask for the neural detector, whose model cannot be read (no decryptable model here): the module is
            // disabled and gives no result.
            var second = new SecChannel { Id = Guid.NewGuid() };
            second.Zones.Add(new MDZoneDef { MinObjWidth = 0.05f, MinObjHeight = 0.05f });
            second.AttachedAnalysts.AddRange(new[] { Module, Tracker });
            second.AnalystsSettings[Tracker] = SerializationHelper.Serialize(TrackerSettings());
            using (var feeder = new AnalystFeeder(registry, (id, e, alarm) => { }))
            {
                feeder.Start(new[] { new AnalystChannelSetting(second.Id, Module, null) { Channel = second } });
                feeder.OnFrame(new ChannelAnalysisFrame(second.Id, start, Picture(40), null));
                long taken = 0;
                object output = "none";
                var deadline = DateTime.UtcNow.AddSeconds(10);
                while (DateTime.UtcNow < deadline && !AnalystModuleOutputs.TryTakeNewer(second.Id, Module, ref taken, out output))
                    Thread.Sleep(50);
                Assert.NotEqual(0, taken);
                Assert.Null(output);
            }
        }

        private static bool Raised(List<string> events, string name)
        {
            lock (events)
                return events.Contains(name);
        }
    }
}
