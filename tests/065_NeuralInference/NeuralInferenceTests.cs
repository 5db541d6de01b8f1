using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using AnalyseTools.Exceptions;
using AnalyseTools.NeuralNetworks;
using AnalyseTools.NeuralNetworks.Invokers.DeviceQueue;
using Gardalor.Common;
using NeuralInference;
using Xunit;

namespace Tests.NeuralInference
{
    // Network discovery and the device pool keep process-wide state, so one class holds the tests
    // that touch them; the fixture lays out a networks folder and two GPUs first.
    public class NeuralInferenceFixture
    {
        public string Root { get; }

        public NeuralInferenceFixture()
        {
            Root = Path.Combine(Path.GetTempPath(), "gardalor-nn-" + Guid.NewGuid().ToString("N"));
            var networks = Path.Combine(Root, "NeuralNetworks");
            Directory.CreateDirectory(Path.Combine(networks, "Common36"));
            Directory.CreateDirectory(Path.Combine(networks, "FireSmoke36"));
            Directory.CreateDirectory(Path.Combine(networks, "SafetyGear36"));
            Directory.CreateDirectory(Path.Combine(networks, "Unknown36"));
            File.WriteAllBytes(Path.Combine(networks, "libtensorflow.so"), new byte[0]);
            Environment.SetEnvironmentVariable("PATH", "/nonexistent/NeuralNetworks:" + networks + ":" + Environment.GetEnvironmentVariable("PATH"));
            foreach (var gpu in new[] { "0000:02:00.0", "0000:01:00.0" })
            {
                var dir = Path.Combine(Root, "sys", "proc", "driver", "nvidia", "gpus", gpu);
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, "information"), "Model: \t Test GPU " + gpu + "\nVideo Memory: 4096 MB\n");
            }
            Environment.SetEnvironmentVariable("GARDALOR_SYSROOT", Path.Combine(Root, "sys"));
        }
    }

    [CollectionDefinition("NeuralNetworks")]
    public class NeuralNetworksCollection : ICollectionFixture<NeuralInferenceFixture>
    {
    }

    [Collection("NeuralNetworks")]
    public class NeuralInferenceTests
    {
        private readonly NeuralInferenceFixture fixture;

        public NeuralInferenceTests(NeuralInferenceFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void DiscoversFrameworkAndNetworkFolders()
        {
            Assert.Equal(FrameworkType.Tensorflow, FrameworkLocator.GetFramework());
            var common = FrameworkLocator.FindLibraryPath(Guid.Parse("8D265EBF-BE7A-4370-A131-4EDEB60E12C3"));
            Assert.Equal(Path.Combine(fixture.Root, "NeuralNetworks", "Common36"), common);
            Assert.True(FrameworkLocator.IsAvailable(Guid.Parse("F41B3543-2738-4D8B-9FCE-E2399A7E9220")));
            Assert.False(FrameworkLocator.IsAvailable(Guid.Parse("74C3C7B3-21CC-440D-9AE4-8A041EADC240")));
        }

        [Fact]
        public void DevicePoolHandsOutGpusRoundRobin()
        {
            var all = new DevicePool(Guid.NewGuid(), false);
            var names = Enumerable.Range(0, 3).Select(i => all.NextDevice()).ToList();
            Assert.All(names, d => Assert.Equal(DeviceType.GPU, d.Type()));
            Assert.Equal(new[] { "Test GPU 0000:01:00.0", "Test GPU 0000:02:00.0", "Test GPU 0000:01:00.0" }, names.Select(d => d.Name()));
            Assert.Equal(4096L * 1024 * 1024, names[0].MemoryBytes());

            var first = new DevicePool(Guid.NewGuid(), true);
            Assert.Equal(first.NextDevice().Name(), first.NextDevice().Name());
        }

        [Fact]
        public void ModelLoaderReadsSplitEncryptedFilesOnly()
        {
            var dir = Path.Combine(fixture.Root, "models", "nn1");
            Directory.CreateDirectory(dir);
            // No encrypted part at all.
            var missing = Assert.Throws<NeuralNetworkReadException>(() => ModelFileLoader2.ReadModelBytes(Path.Combine(fixture.Root, "models"), "nn1"));
            Assert.IsType<FileNotFoundException>(missing.InnerException);

            // Three parts that are not encrypted with the model key: decryption fails, no bytes come back.
            for (int part = 0; part < 3; part++)
                File.WriteAllBytes(Path.Combine(dir, "model" + part + ".enc"), new byte[] { 16, 0, 0, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17 });
            var wrong = Assert.Throws<NeuralNetworkReadException>(() => ModelFileLoader2.ReadModelBytes(Path.Combine(fixture.Root, "models"), "nn1"));
            Assert.IsType<NeuralNetworkReadException>(wrong.InnerException);

            // A first part whose siblings are missing.
            File.Delete(Path.Combine(dir, "model2.enc"));
            Assert.Throws<NeuralNetworkReadException>(() => ModelFileLoader2.ReadModelBytes(Path.Combine(fixture.Root, "models"), "nn1"));
        }

        [Fact]
        public void TrackerFollowsMarkedObjectAndClosesItsTrackWhenItIsGone()
        {
            var start = new DateTime(2026, 1, 1, 12, 0, 0);
            using (var manager = new TrackManager(false, new NearestScaler(), 1f, 1f))
            {
                // A 12x12 red square on grey, moving 3 px right per frame; detected only on the first frame.
                manager.ProcessFrame(Picture(20, 30, start), new List<Detection> { new Detection(20 / 120f, 30 / 80f, 12 / 120f, 12 / 80f, "marker", 1f) });
                for (int i = 1; i <= 8; i++)
                    manager.ProcessFrame(Picture(20 + 3 * i, 30, start.AddMilliseconds(40 * i)), new List<Detection>());

                var track = Assert.Single(manager.GetActiveTrajectories());
                Assert.Equal(9, track.Nodes.Count);
                var last = track.Nodes.Last().ObjRect;
                Assert.InRange(last.X * 120, 20 + 24 - 4, 20 + 24 + 4);
                Assert.InRange(last.Y * 80, 30 - 4, 30 + 4);

                // The square leaves the picture: the track is lost and closed after more than 10 frames.
                for (int i = 9; i <= 20 && !manager.GetFinishedTrajectories().Any(); i++)
                    manager.ProcessFrame(Picture(-100, 30, start.AddMilliseconds(40 * i)), new List<Detection>());
                var finished = Assert.Single(manager.GetFinishedTrajectories());
                Assert.Equal(track.Id, finished.Id);
                Assert.True(finished.IsFinished);
                Assert.Empty(manager.GetActiveTrajectories());
            }
        }

        private static FrameData Picture(int squareX, int squareY, DateTime time)
        {
            var frame = new FrameData(120, 80, time, 24, 0);
            var data = frame.GetPixelData();
            for (int y = 0; y < 80; y++)
                for (int x = 0; x < 120; x++)
                {
                    bool square = x >= squareX && x < squareX + 12 && y >= squareY && y < squareY + 12;
                    int o = y * frame.GetStride() + x * 3;
                    data[o] = square ? (byte)0 : (byte)128;
                    data[o + 1] = square ? (byte)0 : (byte)128;
                    data[o + 2] = square ? (byte)255 : (byte)128;
                }
            return frame;
        }

        // Nearest-neighbour resize for the tracker's down-scaling.
        private sealed class NearestScaler : IImageScaler
        {
            public FrameData Resize(FrameData source, System.Drawing.Size size, global::Gardalor.Services.ScaleQuality quality)
            {
                var result = new FrameData(size.Width, size.Height, source.GetTimestamp(), source.GetBitsPerPixel(), 0);
                int bpp = source.GetBitsPerPixel() / 8;
                for (int y = 0; y < size.Height; y++)
                    for (int x = 0; x < size.Width; x++)
                        Buffer.BlockCopy(source.GetPixelData(), (y * source.GetHeight() / size.Height) * source.GetStride() + (x * source.GetWidth() / size.Width) * bpp,
                            result.GetPixelData(), y * result.GetStride() + x * bpp, bpp);
                return result;
            }

            public void Scale(byte[] source, ref byte[] destination, int sourceWidth, int sourceHeight, int sourceStride, int destinationWidth, int destinationHeight, int destinationStride, ref int destinationLength, global::Gardalor.Services.ScaleQuality quality) => throw new NotSupportedException();
            public bool Scale(IVideoFrame source, IVideoFrame destination, global::Gardalor.Services.ScaleQuality quality) => throw new NotSupportedException();
            public bool Scale(FrameData source, IVideoFrame destination, global::Gardalor.Services.ScaleQuality quality) => throw new NotSupportedException();
            public bool IsRegionChanged(IVideoFrame previous, IVideoFrame current, Rect region) => throw new NotSupportedException();
            public FrameData Translate(FrameData source, int offsetX, int offsetY) => throw new NotSupportedException();
            public FrameData Zoom(FrameData source, double factor) => throw new NotSupportedException();
        }
    }
}
