using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using AlertZoneRules;
using AnalyseTools.Entities;
using App.Client.PluginLoading;
using CommonTools.Algorithms.Tracking;
using DetectionTrackingBaseAnalyst;
using PluginContracts;
using Gardalor.Analysis;
using Gardalor.Common;
using Gardalor.RealTimeFrameProviding;
using HardHatDetection.Common;
using HardHatDetection.Common.Events;
using NeuralInference;
using Tests.PluginLoading;
using Xunit;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;

namespace Tests.AlertZoneRules
{
    // The detector's module folder (SafetyGear36) is the 065 fixture's; its networks cannot be read there.
    [Collection("NeuralNetworks")]
    public class AlertZoneRulesTests
    {
        private static readonly Guid Module = new Guid("8D265EBF-BE7A-4370-A131-4EDEB60E12C3");

        private static ChannelAnalysisFrame Picture(Guid channelId) => new ChannelAnalysisFrame(channelId, DateTime.Now, new ImageFrame(100, 100, 300, new byte[30000]), null);

        /// <summary>
        /// The detector loaded from its plug-in folder and started on a channel by the server's video analysts (045).
        /// </summary>
        private static IAnalystSession Start(Guid channelId, ChannelSpecificSettings settings, List<Tuple<RawEvent, bool>> events)
        {
            var log = new List<string>();
            var registry = PluginFolder.Load(log, "007_AlertZoneRules");
            Assert.Contains(log, l => l.StartsWith("Plug-in registered: HardHatDetection.Server (cc375333-ea7b-4a88-be2d-df0bf76152df"));
            var setting = new AnalystChannelSetting(channelId, registry.AnalystTypes.Single().GUID, settings);
            return new VideoAnalysts().Start(registry.AnalystTypes.Single(), setting, (c, e, alarm) => events.Add(Tuple.Create(e, alarm)), registry);
        }

        [Fact]
        public void DetectorWithoutAResultOfTheDetectionModuleOnItsChannelRaisesOnlyTheModuleNotInstalledEvent()
        {
            var channelId = Guid.NewGuid();
            var events = new List<Tuple<RawEvent, bool>>();
            using (var session = Start(channelId, null, events))
            {
                session.OnFrame(Picture(channelId));
                Assert.IsType<ModuleNotInstalledEvent>(Assert.Single(events).Item1);
            }
        }

        [Fact]
        public void UniformColourRuleAlarmsOnceForAPersonInTheZoneOutOfUniform()
        {
            // A zone over the right half where orange is the uniform.
            var zone = new AlertZone(Guid.NewGuid(), "Gate", AlertZoneType.MovingInZone,
                new List<Point> { new Point(0.5, 0), new Point(1, 0), new Point(1, 1), new Point(0.5, 1) }, AlertZoneDirection.Both);
            var settings = new ChannelSpecificSettings(new List<AlertInfo> { new AlertInfo(false, false, true, new List<Color> { Color.Orange }, zone) },
                new Rect(0, 0, 0.01, 0.01), new Rect(0, 0, 0.9, 0.9), new GUISDK.ZoneBase((byte[,])null), false);
            var channelId = Guid.NewGuid();
            var events = new List<Tuple<RawEvent, bool>>();
            using (var session = Start(channelId, settings, events))
            {
                // The detection module's results for six frames: one person in blue and one in orange, tracked
                // standing in the zone, each with its skeleton (sure of its joints) and clothes colour.
                var tracks = new[] { new Trajectory(), new Trajectory() };
                var alarms = new List<Tuple<int, HardHatDetectionAlertEvent>>();
                BoundingBox blue = null;
                for (var i = 0; i < 6; i++)
                {
                    var time = new DateTime(2026, 1, 1, 12, 0, 0).AddMilliseconds(100 * i);
                    var boxes = new[] { new BoundingBox(0.6f, 0.3f, 0.1f, 0.5f, "person", 0.9f), new BoundingBox(0.8f, 0.3f, 0.1f, 0.5f, "person", 0.9f) };
                    blue = boxes[0];
                    var colours = new Dictionary<BoundingBox, IReadOnlyList<ObjectColor>> { { boxes[0], new[] { new ObjectColor(0, 0, 1) } }, { boxes[1], new[] { new ObjectColor(1, 165 / 255f, 0) } } };
                    var skeletons = boxes.ToDictionary(box => box, box => new Skeleton(new PoseSkeleton(Enumerable.Range(0, 51).Select(v => v % 3 == 2 ? 0.9f : 0.1f + v / 60f).ToArray())));
                    for (var t = 0; t < 2; t++)
                        tracks[t].AddNode(new TrajectoryNode(boxes[t], time, new DetectionAndTrackingData("person", ((Rect)boxes[t]).GetHashCode(), colours[boxes[t]], null, null, VehicleCategories.None, null), false), false);
                    AnalystModuleOutputs.Publish(channelId, Module, new DetectionAndTrackingBaseData(boxes, tracks, colours, new Dictionary<BoundingBox, float[]>(),
                        new Dictionary<BoundingBox, Tuple<ObjectColor, VehicleCategories>>(), new Dictionary<BoundingBox, float[]>(), skeletons, new List<MotionObject>(), new List<Trajectory>(), 10, 0));
                    events.Clear();
                    session.OnFrame(Picture(channelId));
                    Assert.Contains(events, e => e.Item1 is TrajectoryStateVisualizationEvent);
                    alarms.AddRange(events.Where(e => e.Item2).Select(e => Tuple.Create(i, (HardHatDetectionAlertEvent)e.Item1)));
                }

                // Four frames out of uniform make one alarm for the person in blue, in the zone, with its box.
                var alarm = Assert.Single(alarms);
                Assert.Equal(3, alarm.Item1);
                Assert.Equal((int)ViolationType.UniformColorMismatch, alarm.Item2.ViolationType);
                Assert.Equal(zone.ZoneId, alarm.Item2.AlertZoneId);
                Assert.Equal((Rect)blue, alarm.Item2.Rect);

                // A frame before the module's next result: skipped.
                events.Clear();
                session.OnFrame(Picture(channelId));
                Assert.Empty(events);
            }
        }
    }
}
