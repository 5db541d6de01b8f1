using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using ColorTools;
using CommonTools.Algorithms.Tracking;
using CommonTools.Indexing;
using Gardalor.Analysis;
using Newtonsoft.Json;
using SerializationMarkers;
using Xunit;

namespace Tests.ColorToolsPart
{
    public class TrackingAndSearchTests
    {
        [Fact]
        public void TrackingModel_ThinsTrajectoriesKeepsZonesInJsonAndMatchesPoints()
        {
            var trajectory = new Trajectory(Guid.NewGuid());
            var start = new DateTime(2026, 1, 1);
            for (int i = 0; i < 7; i++)
                trajectory.AddNode(Node(i == 6 ? 1.2 : 0.1 * i, start.AddSeconds(i)), false);
            Assert.Equal(StuckStatus.Moving, trajectory.StuckStatus);
            trajectory.AddNode(null, true);
            Assert.Equal(1, trajectory.FramesWithoutUpdate);
            var thinned = trajectory.GetThinnedOutTrajectory();
            Assert.Equal(new[] { trajectory.Nodes[0], trajectory.Nodes[3] }, thinned.Nodes);

            var standing = new Trajectory(Guid.NewGuid());
            for (int i = 0; i < 4; i++)
                standing.AddNode(Node(0.5, start.AddSeconds(i)), false);
            Assert.Equal(StuckStatus.Stuck, standing.StuckStatus);

            var zone = new AlertZone(AlertZoneType.LineIntersection);
            var copy = JsonConvert.DeserializeObject<AlertZone>(JsonConvert.SerializeObject(zone));
            Assert.Equal(zone.ZoneId, copy.ZoneId);
            Assert.Equal("Line crossing", copy.Name);
            Assert.Equal(new[] { new Point(0.25, 0.25), new Point(0.75, 0.75) }, copy.Points);

            Assert.Equal(new[] { 1, 0 }, AssignmentSolver.MatchPoints(
                new[] { new Point(0, 0), new Point(10, 10) }, new[] { new Point(9, 9), new Point(1, 1) }));
            Assert.Throws<ArgumentException>(() => AssignmentSolver.MatchPoints(new Point[0], new[] { new Point(1, 1) }));
            // The only gap is the first one: it splits the objects.
            Assert.Equal(new[] { new List<int> { 1 }, new List<int> { 2, 3 } }, AssignmentSolver.GroupByTime(
                new List<int> { 1, 2, 3 }, new List<DateTime> { start, start.AddSeconds(1), start.AddSeconds(1) }, 10));

            var map = MotionMapHelpers.CreateMotionMapFromRects(10, 10,
                new List<Rect> { new Rect(0, 0, 0.5, 0.5), new Rect(0.6, 0.6, 0.2, 0.2) }, 1, 1);
            var restored = MotionMapHelpers.DeserializeMotionMap(MotionMapHelpers.SerializeMotionMap(map));
            Assert.Equal(map.Map, restored.Map);
            Assert.Equal(2, restored.GetObjectCount());
            Assert.Equal(map.Objects[1].XBlocks, restored.Objects[1].XBlocks);
            // Scaled by 1.5 about its center, 0.4 wide at 0.2 becomes 0.6 wide at 0.1: 6 by 6 pixels.
            Assert.Equal(36, MotionMapHelpers.CreateMotionMapFromRects(10, 10,
                new List<Rect> { new Rect(0.2, 0.2, 0.4, 0.4) }, 1.5, 1.5).Objects[0].XBlocks.Length);
            Assert.Equal(new[] { new Rect(0, 0, 3, 3), new Rect(5, 5, 1, 1) },
                MotionMapHelpers.MergeOverlappingRects(new[] { new Rect(0, 0, 2, 2), new Rect(1, 1, 2, 2), new Rect(5, 5, 1, 1) }));
        }

        [Fact]
        public void SearchCommands_AreMarkedMessagesThatPassTheSafeBinder()
        {
            foreach (var type in new[] { typeof(FindObjectsCommand), typeof(FindObjectByColorCommand), typeof(FindObjectsCrossCameraCommand),
                         typeof(FindPatternObjectCommand), typeof(GetAvailableFiltersCommand), typeof(GetMotionTrackingEnabledCommand) })
            {
                Assert.True(type.IsSerializable && type.IsDefined(typeof(ArchiveMarkerAttribute), false), type.Name);
            }

            var time = new DateTime(2026, 2, 3, 4, 5, 6);
            var command = new FindObjectsCrossCameraCommand(new PixelImage(2, 1, new byte[] { 1, 2, 3, 4, 5, 6 }, time, 24, 6));
            var copy = RoundTrip(command);
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, copy.FullFrame.Data);
            Assert.Equal(time, copy.FullFrame.Timestamp);
            var find = RoundTrip(new FindObjectsCommand(PossibleClasses.Vehicle, 2, 1, new byte[] { 9, 9 }, 6));
            Assert.Equal(PossibleClasses.Vehicle, find.ObjectType);
            Assert.Equal(6, find.BlockStride);
        }

        private static T RoundTrip<T>(T value)
        {
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, value);
                stream.Position = 0;
                return (T)new BinaryFormatter { Binder = new SafeTypeBinder(null) }.Deserialize(stream);
            }
        }

        private static TrajectoryNode Node(double x, DateTime time)
        {
            return new TrajectoryNode(new Rect(x, 0.5, 0.05, 0.05), time, new TrackerObjectData(), false);
        }
    }
}
