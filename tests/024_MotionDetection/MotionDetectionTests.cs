using System;
using System.IO;
using System.Linq;
using PluginTools;
using Tests.FaceDetector;
using Xunit;

namespace Tests.MotionDetection
{
    public class MotionDetectionTests
    {
        private const int W = 16, H = 8;
        private static readonly DateTime T0 = new DateTime(2026, 5, 1, 10, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The filter as the server makes it from the loaded plug-in, watching the left and right
        /// halves of a 16x8 picture (at least 2 moving pixels each).
        /// </summary>
        private static VideoFilterBase LoadFilter()
        {
            var registry = FaceDetectorTests.LoadPlugins("024_MotionDetection", "libMotionDetector.so");
            var filter = (VideoFilterBase)Activator.CreateInstance(registry.VideoFilterTypes.Single());
            filter.Zones.Add(new ImagePlane(new byte[,] { { 1, 0 }, { 1, 0 } }, 2));
            filter.Zones.Add(new ImagePlane(new byte[,] { { 0, 1 }, { 0, 1 } }, 2));
            return filter;
        }

        /// <summary>A grey picture with a white block over columns x0..x1-1, rows y0..y1-1.</summary>
        private static TimestampedFrame Frame(int seconds, int x0 = 0, int x1 = 0, int y0 = 0, int y1 = 0)
        {
            var rgb = new byte[W * H * 3];
            for (int y = 0; y < H; y++)
                for (int x = 0; x < W; x++)
                    for (int c = 0; c < 3; c++)
                        rgb[(y * W + x) * 3 + c] = (byte)(x >= x0 && x < x1 && y >= y0 && y < y1 ? 250 : 100);
            return new TimestampedFrame(W, H, rgb, null, T0.AddSeconds(seconds), false);
        }

        [Fact]
        public void LoadedPluginRegistersTheMotionFilter()
        {
            var registry = FaceDetectorTests.LoadPlugins("024_MotionDetection", "libMotionDetector.so");

            var plugin = registry.Plugins[new Guid("45F357F5-E3A3-4B23-A891-6D78BC327ED1")];
            Assert.Equal("MotionDetector.Server", plugin.Name);
            Assert.Equal(new[] { "MotionDetectionFilter" }, registry.VideoFilterTypes.Select(t => t.Name));
        }

        [Fact]
        public void FindsMotionInAZoneMergesTouchingRegionsAndStartsAgainWhenTimeGoesBack()
        {
            var filter = LoadFilter();
            Assert.Null(filter.DetectRegions(Frame(0)));

            var left = filter.DetectRegions(Frame(1, 2, 5, 1, 4));
            var region = left.Regions.Single();
            Assert.Equal(new[] { 2, 1, 4, 3 }, new[] { region.GetLeft(), region.GetTop(), region.GetRight(), region.GetBottom() });
            Assert.Equal(9, region.GetArea());
            Assert.Equal(1, left.Labels[2, 3]);
            Assert.Equal(0, left.Labels[2, 6]);

            // The block moves across the middle: each half reports a region, and the two touch.
            var across = filter.DetectRegions(Frame(2, 6, 10, 4, 6));
            Assert.Equal(1, across.RegionCount());
            Assert.Equal(new[] { 2, 1, 9, 5 }, new[] { across.Regions[0].GetLeft(), across.Regions[0].GetTop(), across.Regions[0].GetRight(), across.Regions[0].GetBottom() });
            Assert.Equal(1, across.Labels[5, 9]);

            // A rewound stream restarts from the current picture: nothing moves against itself.
            Assert.Null(filter.DetectRegions(Frame(1, 2, 5, 1, 4)));
        }

        [Fact]
        public void MotionMapMarksTheMovingPixels()
        {
            var filter = LoadFilter();
            filter.DetectRegions(Frame(0));
            filter.DetectRegions(Frame(1, 12, 14, 6, 8));

            var map = filter.tAU510bquV0();

            Assert.Equal(4, map.BPvJhw1Yua6.Count(f => f));
            Assert.True(map.BPvJhw1Yua6[7 * W + 13]);
            var pixels = map.zYQJhn4i6NE.GetPixelData();
            Assert.Equal(new byte[] { 0, 0, 255 }, pixels.Skip((7 * W + 13) * 3).Take(3));
            Assert.Equal(new byte[] { 100, 100, 100 }, pixels.Take(3));
        }

        [Fact]
        public void ZonesLimitWhereMotionCounts()
        {
            var filter = LoadFilter();
            filter.Zones.RemoveAt(1);
            filter.DetectRegions(Frame(0));

            Assert.Null(filter.DetectRegions(Frame(1, 10, 14, 0, 8)));
            Assert.Null(filter.DetectRegions(Frame(2, 7, 8, 0, 1)));
            Assert.Equal(3, filter.DetectRegions(Frame(3, 5, 7, 2, 3)).Regions.Single().GetArea());
        }
    }
}
