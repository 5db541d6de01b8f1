using System;
using System.Collections.Generic;
using System.IO;
using App.Client.PluginLoading;
using Gardalor.PluginHosting;
using System.Linq;
using System.Windows;
using AnalyseTools.Entities;
using CommonTools.Algorithms.Tracking;
using CommonTools.DetectionAndTracking;
using DetectionTrackingBaseAnalyst;
using DetectionTrackingBaseAnalyst.Utils;
using Gardalor.Common;
using NeuralInference;
using Tests.NeuralInference;
using Tests.PluginLoading;
using Xunit;
using ScaleQuality = global::Gardalor.Services.ScaleQuality;

namespace Tests.DetectionTrackingBaseAnalyst
{
    // Runs with the networks folder and GPUs of the NeuralNetworks collection (module 8D265EBF is installed there).
    [Collection("NeuralNetworks")]
    public class DetectionTrackingBaseAnalystTests
    {
        private sealed class Settings : ColorTools.IDetectionOptionsProvider
        {
            public DetectionAndTrackingOptions GetDetectionAndTrackingOptions { get; set; }
        }

        private sealed class ToolSet : IPluginAnalystToolSet
        {
            public IImageResizer ImageResizer { get; } = new NearestResizer();
        }

        private static PluginEnvironment Environment(object settings, global::Gardalor.Config.ServerRole role = global::Gardalor.Config.ServerRole.Solo)
        {
            var environment = new PluginEnvironment();
            environment.channelSettings.ServerRole = role;
            environment.channelSettings.mdZones.Add(new global::Gardalor.Config.MDZoneDef { MinObjWidth = 0.05f, MinObjHeight = 0.05f });
            environment.pluginSettings.channelSpecificSettings = settings;
            return environment;
        }

        // 320x240 grey picture with a red 16x40 "person" at (x, 100).
        private static ImageData Picture(int x, DateTime time)
        {
            var data = new byte[320 * 240 * 3];
            for (int row = 0; row < 240; row++)
                for (int col = 0; col < 320; col++)
                {
                    bool person = col >= x && col < x + 16 && row >= 100 && row < 140;
                    int o = (row * 320 + col) * 3;
                    data[o] = person ? (byte)0 : (byte)128;
                    data[o + 1] = person ? (byte)0 : (byte)128;
                    data[o + 2] = person ? (byte)255 : (byte)128;
                }
            return new ImageData(320, 240, data, time);
        }

        [Fact]
        public void ChannelSettingsDecideWhatIsLoaded()
        {
            var cv = new List<object> { new Settings { GetDetectionAndTrackingOptions = DetectionAndTrackingOptions.DetectingHumanOpenCv }, new Settings { GetDetectionAndTrackingOptions = DetectionAndTrackingOptions.Tracking } };
            using (var analyst = new DetectionAndTrackingAnalyst())
            {
                analyst.Initialize(Guid.NewGuid(), new ToolSet(), Environment(cv));
                Assert.Equal(DetectionAndTrackingOptions.DetectingHumanOpenCv | DetectionAndTrackingOptions.Tracking, analyst.Options);
            }

            // On a detection-tracking server the analyst stays idle.
            using (var idle = new DetectionAndTrackingAnalyst())
            {
                idle.Initialize(Guid.NewGuid(), new ToolSet(), Environment(cv, global::Gardalor.Config.ServerRole.DetectionTracking));
                Assert.Equal(DetectionAndTrackingOptions.NothingNeeded, idle.Options);
                var result = (DetectionAndTrackingBaseData)idle.Process(Picture(50, DateTime.Now), null, 10);
                Assert.Empty(result.Boxes);
            }

            // Settings that are not the dependent analysts' list disable the analyst.
            using (var broken = new DetectionAndTrackingAnalyst())
            {
                broken.Initialize(Guid.NewGuid(), new ToolSet(), Environment("not a list"));
                Assert.Null(broken.Process(Picture(50, DateTime.Now), null, 10));
            }
        }

        [Fact]
        public void FramesGiveDetectionsAndATrajectoryThatFollowsTheObject()
        {
            var settings = new List<object> { new Settings { GetDetectionAndTrackingOptions = DetectionAndTrackingOptions.DetectingHumanOpenCv | DetectionAndTrackingOptions.Tracking } };
            var start = new DateTime(2026, 1, 1, 12, 0, 0);
            using (var analyst = new DetectionAndTrackingAnalyst())
            {
                analyst.Initialize(Guid.NewGuid(), new ToolSet(), Environment(settings));
                var results = new List<DetectionAndTrackingBaseData>();
                for (int i = 0; i < 12; i++)
                    results.Add((DetectionAndTrackingBaseData)analyst.Process(Picture(40 + 6 * i, start.AddMilliseconds(100 * i)), null, 10));

                // Detection runs at most every 0.25 s: frames 0, 3, 6 and 9.
                Assert.Equal(new[] { 0, 3, 6, 9 }, Enumerable.Range(0, 12).Where(i => results[i].Boxes.Count > 0));
                var box = Assert.Single(results[9].Boxes);
                Assert.Equal("person", box.Label);
                Assert.Equal((40 + 54) / 320f, box.X, 2);
                Assert.Equal(16 / 320f, box.Width, 2);

                // One trajectory, kept between detections by the tracker, ending near the object.
                var trajectory = Assert.Single(results[11].Trajectories);
                Assert.True(trajectory.Nodes.Count >= 10);
                Assert.InRange(trajectory.Nodes.Last().ObjRect.X * 320, 40 + 66 - 6, 40 + 66 + 6);
                Assert.All(results.Skip(1), r => Assert.Equal(trajectory.Id, Assert.Single(r.Trajectories).Id));
                // Its last node from a detection names frame 9's box by the hash of the box's rectangle (as the
                // safety-gear analyst finds the box).
                Assert.Equal(((Rect)box).GetHashCode(), ((DetectionAndTrackingData)Trajectory.GetLastNodeCreatedFromDetection(trajectory).Data).BoundingBoxHash);
            }
        }

        [Fact]
        public void ServerLoaderRegistersTheAnalystOfThePlugin()
        {
            var folder = PluginFolder.Create("075_DetectionTrackingBaseAnalyst");
            var log = new List<string>();
            var registry = new PluginRegistry(null);

            var loaded = Assert.Single(new PluginLoader(registry, log.Add).LoadFolder(folder));

            Assert.Contains(new Guid("C543A6BC-CCA8-449A-8652-3C9D32DB7459"), registry.Plugins.Keys);
            Assert.Equal(typeof(DetectionAndTrackingAnalyst), registry.FindType(registry.AnalystTypes, new Guid("8D265EBF-BE7A-4370-A131-4EDEB60E12C3")));
            Assert.Contains(log, l => l.StartsWith("Plug-in registered: DetectionTrackingBaseAnalyst (c543a6bc"));
        }

        [Fact]
        public void SinglePictureDetectionUsesTheClassicDetector()
        {
            var settings = new List<object> { new Settings { GetDetectionAndTrackingOptions = DetectionAndTrackingOptions.DetectingHumanOpenCv } };
            using (var analyst = new DetectionAndTrackingAnalyst())
            {
                analyst.Initialize(Guid.NewGuid(), new ToolSet(), Environment(settings));
                var box = Assert.Single(analyst.DetectObjects(Picture(100, DateTime.Now)));
                Assert.Equal("person", box.Label);
                Assert.Equal(100 / 320f, box.X, 2);
                Assert.Equal(40 / 240f, box.Height, 2);
            }
        }

        [Fact]
        public void PersonColoursComeFromThePixelsUnderTheSkeleton()
        {
            var data = new byte[40 * 80 * 3];
            for (int i = 0; i < data.Length; i += 3)
                data[i] = 200; // blue
            var values = new float[51];
            for (int joint = 0; joint < 17; joint++)
            {
                values[joint * 3] = 0.1f + joint * 0.05f; // y
                values[joint * 3 + 1] = 0.5f;            // x
                values[joint * 3 + 2] = 0.9f;            // confidence
            }
            using (var extractor = new KMeanColorExtractor())
            {
                var colours = extractor.GetHumanColors(new ImageData(40, 80, data, DateTime.Now), new Skeleton(new PoseSkeleton(values)));
                Assert.Equal(2, colours.Count);
                Assert.All(colours, c => Assert.True(c.B > 0.9f && c.R < 0.05f && c.G < 0.05f));
            }
        }

        private sealed class NearestResizer : IImageResizer
        {
            public ImageData ScaleImage(ImageData image, System.Drawing.Size size, ScaleQuality quality) => ImageData.From(Resize(image, size, quality));

            public FrameData Resize(FrameData source, System.Drawing.Size size, ScaleQuality quality)
            {
                var result = new FrameData(size.Width, size.Height, source.GetTimestamp(), source.GetBitsPerPixel(), 0);
                int bpp = source.GetBitsPerPixel() / 8;
                for (int y = 0; y < size.Height; y++)
                    for (int x = 0; x < size.Width; x++)
                        Buffer.BlockCopy(source.GetPixelData(), (y * source.GetHeight() / size.Height) * source.GetStride() + (x * source.GetWidth() / size.Width) * bpp,
                            result.GetPixelData(), y * result.GetStride() + x * bpp, bpp);
                return result;
            }

            public void Scale(byte[] source, ref byte[] destination, int sourceWidth, int sourceHeight, int sourceStride, int destinationWidth, int destinationHeight, int destinationStride, ref int destinationLength, ScaleQuality quality) => throw new NotSupportedException();
            public bool Scale(IVideoFrame source, IVideoFrame destination, ScaleQuality quality) => throw new NotSupportedException();
            public bool Scale(FrameData source, IVideoFrame destination, ScaleQuality quality) => throw new NotSupportedException();
            public bool IsRegionChanged(IVideoFrame previous, IVideoFrame current, System.Windows.Rect region) => throw new NotSupportedException();
            public FrameData Translate(FrameData source, int offsetX, int offsetY) => throw new NotSupportedException();
            public FrameData Zoom(FrameData source, double factor) => throw new NotSupportedException();
        }
    }
}
