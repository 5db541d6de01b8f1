using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using AlertZoneRules;
using CommonTools.Algorithms.Tracking;
using G4EFVDJVMq4VsLsUOiIq;
using Gardalor.Analysis;
using Gardalor.RealTimeFrameProviding;
using HardHatDetection.Common;
using HardHatDetection.Common.Events;
using Tests.PluginLoading;
using Xunit;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;

namespace Tests.AlertZoneRules
{
    public class AlertZoneRulesTests
    {
        private static readonly VideoFrame Frame = new VideoFrame(100, 100, 300, new byte[30000], new DateTime(2026, 1, 1, 12, 0, 0));

        private static HeadInfo Head() => new HeadInfo(Enumerable.Range(0, 6).Select(i => new Keypoint(new PointF(0.5f, 0.1f + 0.1f * i), 0.9f)).ToArray());

        [Fact]
        public void LoadedDetectorWithoutItsModuleRaisesOnlyTheModuleNotInstalledEvent()
        {
            var log = new List<string>();
            var registry = PluginFolder.Load(log, "007_AlertZoneRules");
            Assert.Contains(log, l => l.StartsWith("Plug-in registered: HardHatDetection.Server (cc375333-ea7b-4a88-be2d-df0bf76152df"));
            var detector = (VideoAnalystWithPeriodicCalback)Activator.CreateInstance(registry.AnalystTypes.Single());
            detector.Initialise(Guid.NewGuid(), new kkOAA6J7YFaks5XeAgZu(), new S1XxOKJV12VVLeRsrxc4());
            var events = new List<RawEvent>();
            detector.HcFJjN9jIkZ = (e, alarm) => events.Add(e);

            var person = new DetectedObject(0.6f, 0.3f, 0.2f, 0.5f, "person", 0.9f);
            detector.ProcessFrame(Frame, new FrameContext(), new HardHatDetectionAnalyticsData(0, new[] { person },
                new Dictionary<DetectedObject, HeadInfo> { { person, Head() } }, null, new Trajectory[0], 20));

            // The safety-gear module (SafetyGear36) is not installed here.
            Assert.IsType<ModuleNotInstalledEvent>(Assert.Single(events));
            Assert.Equal(RequestStatus.ModuleNotInstalled, detector.GetModuleStatus());
        }

        [Fact]
        public void UniformColourRuleAlarmsOnceForAPersonInTheZoneOutOfUniform()
        {
            // A zone over the right half where orange is the uniform.
            var zone = new AlertZone(Guid.NewGuid(), "Gate", AlertZoneType.MovingInZone,
                new List<Point> { new Point(0.5, 0), new Point(1, 0), new Point(1, 1), new Point(0.5, 1) }, AlertZoneDirection.Both);
            var settings = new ChannelSpecificSettings(new List<AlertInfo> { new AlertInfo(false, false, true, new List<Color> { Color.Orange }, zone) },
                new Rect(0, 0, 0.01, 0.01), new Rect(0, 0, 0.9, 0.9), new GUISDK.ZoneBase((byte[,])null), false);
            var monitor = new HardHatChannelMonitor(null, settings);
            Assert.True(monitor.IsInitialized); // no network needed for colours
            var rules = new AlertEventBuilder(settings);

            // One person in blue and one in orange stay in the zone for six frames.
            var blue = new DetectedObject(0.6f, 0.3f, 0.1f, 0.5f, "person", 0.9f);
            var orange = new DetectedObject(0.8f, 0.3f, 0.1f, 0.5f, "person", 0.9f);
            var colours = new Dictionary<DetectedObject, IReadOnlyList<ObjectColor>>
            {
                { blue, new[] { new ObjectColor(0, 0, 1) } },
                { orange, new[] { new ObjectColor(1, 165 / 255f, 0) } },
            };
            var heads = new Dictionary<DetectedObject, HeadInfo> { { blue, Head() }, { orange, Head() } };
            Trajectory2 blueTrack = null, orangeTrack = null;
            var alarms = new List<Tuple<int, HardHatDetectionAlertEvent>>();
            for (var i = 0; i < 6; i++)
            {
                var found = monitor.ProcessFrame(Frame, new[] { blue, orange }, colours, heads);
                Assert.Equal(2, found.Count);
                if (i == 0)
                {
                    blueTrack = new Trajectory2(Guid.NewGuid(), found[0]);
                    orangeTrack = new Trajectory2(Guid.NewGuid(), found[1]);
                }
                else
                {
                    blueTrack.AddItem(found[0]);
                    orangeTrack.AddItem(found[1]);
                }
                foreach (var e in rules.GenerateEvents(blueTrack, Frame.Time).Concat(rules.GenerateEvents(orangeTrack, Frame.Time)))
                    alarms.Add(Tuple.Create(i, (HardHatDetectionAlertEvent)e));
            }

            // Four frames out of uniform make one alarm for the person in blue, in the zone, with its box.
            var alarm = Assert.Single(alarms);
            Assert.Equal(3, alarm.Item1);
            Assert.Equal((int)ViolationType.UniformColorMismatch, alarm.Item2.ViolationType);
            Assert.Equal(zone.ZoneId, alarm.Item2.AlertZoneId);
            Assert.Equal((Rect)blue, alarm.Item2.Rect);
        }
    }
}
