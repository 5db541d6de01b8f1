using System;
using System.Linq;
using System.Windows;
using App.Client.PluginLoading;
using PluginContracts;
using Gardalor.Config;
using Tests.FaceDetector;
using Xunit;

namespace Tests.PluginLoading
{
    /// <summary>
    /// The server's motion detection on a channel's decoded pictures (024's filter loaded as the server
    /// loads it): the objects and the frame processor's results its analysts get.
    /// </summary>
    public class ChannelMotionDetectionTests
    {
        private static readonly DateTime T0 = new DateTime(2026, 5, 1, 10, 0, 0, DateTimeKind.Utc);

        /// <summary>A grey 64x48 BGR picture (rows padded to 196 bytes) with a white 8x8 block at column x, rows 16-23.</summary>
        private static ImageFrame Picture(int x)
        {
            const int stride = 64 * 3 + 4;
            var data = new byte[stride * 48];
            for (int row = 0; row < 48; row++)
                for (int col = 0; col < 64; col++)
                    for (int c = 0; c < 3; c++)
                        data[row * stride + col * 3 + c] = (byte)(col >= x && col < x + 8 && row >= 16 && row < 24 ? 250 : 100);
            return new ImageFrame(64, 48, stride, data);
        }

        [Fact]
        public void MotionOnTheChannelGivesItsPicturesTheMovingObjectAndTheCellsWithMotion()
        {
            var motion = new ChannelMotionDetection(FaceDetectorTests.LoadPlugins("024_MotionDetection", "libMotionDetector.so"));
            var channel = new SecChannel { Id = Guid.NewGuid(), Name = "md", IsMotionDetectorEnabled = true };
            channel.Zones.Add(new MDZoneDef { MinObjWidth = 0.05f, MinObjHeight = 0.05f });

            var still = motion.Analyse(channel, T0, Picture(8));
            Assert.Empty(still.Objects);
            Assert.Equal(new[] { 8, 6 }, new[] { still.Processor.ColumnCount(), still.Processor.RowCount() });
            Assert.DoesNotContain(still.Processor.Mask.Cast<byte>(), b => b != 0);

            // the block jumps from columns 8-15 to 24-31: the pixels it left and those it reached move
            var moved = motion.Analyse(channel, T0.AddSeconds(1), Picture(24));
            Assert.Equal(channel.Id, moved.ChannelId);
            Assert.Equal(new Rect(8 / 64.0, 16 / 48.0, 24 / 64.0, 8 / 48.0), moved.Objects.Single());
            var cells = moved.Processor.Mask;
            Assert.Equal(new byte[] { 0, 1, 0, 1, 0, 0, 0, 0 }, Enumerable.Range(0, 8).Select(c => cells[2, c]));
            Assert.Equal(2, cells.Cast<byte>().Count(b => b != 0));
            var region = moved.Processor.Regions.Single();
            Assert.Equal(new[] { 1, 2, 3, 2, 3, 128 }, new[] { region.GetLeft(), region.GetTop(), region.GetRight(), region.GetBottom(), region.GetSize(), region.GetArea() });

            // no motion detection here: with the camera's own, with it off, or without a registered filter
            channel.IsCamMDEnabled = true;
            var cameraMd = motion.Analyse(channel, T0.AddSeconds(2), Picture(40));
            Assert.True(cameraMd.Objects.Count == 0 && cameraMd.Processor == null && cameraMd.Image != null);
            channel.IsCamMDEnabled = false;
            channel.IsMotionDetectorEnabled = false;
            Assert.Null(motion.Analyse(channel, T0.AddSeconds(3), Picture(8)).Processor);
            channel.IsMotionDetectorEnabled = true;
            Assert.Null(new ChannelMotionDetection(PluginFolder.Load()).Analyse(channel, T0, Picture(8)).Processor);
        }
    }
}
