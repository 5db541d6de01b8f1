extern alias a010;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using App.Client.PluginLoading;
using DetectionModels;
using Gardalor.RealTimeFrameProviding;
using FireDetection;
using SmokeFireDetector.Server.Utils;
using SmokeFireDetectorLogic;
using Tests.PluginLoading;
using Xunit;

namespace Tests.FireDetection
{
    // The neural path needs the networks folder (FireSmoke36) the 065 fixture lays out; network
    // discovery is process-wide, so these tests share its collection.
    [Collection("NeuralNetworks")]
    public class FireDetectionTests
    {
        // A 32x32 BGR frame, black, with an orange (flame-coloured) block at the given pixels when lit.
        private static byte[] Frame(bool lit, int x0 = 8, int y0 = 8, int size = 16)
        {
            var data = new byte[32 * 32 * 3];
            if (lit)
                for (var y = y0; y < y0 + size; y++)
                    for (var x = x0; x < x0 + size; x++)
                    {
                        data[(y * 32 + x) * 3 + 1] = 140;
                        data[(y * 32 + x) * 3 + 2] = 255;
                    }
            return data;
        }

        [Fact]
        public void NeuralPathNeedsItsModuleAndTracksZonesScoredAboveThreshold()
        {
            // The zone tracker over two tiles (left and right half): the left tile scored above 0.99
            // three times in a row is a fire zone, located by its flame pixels; the right one is not.
            var tracker = new FireZoneTracker(new List<Rect> { new Rect(0, 0, 0.5, 1), new Rect(0.5, 0, 0.5, 1) });
            var frame = new FrameContext(32, 32, 96, Frame(true, 4, 4, 8), new DateTime(2026, 1, 1, 12, 0, 0));
            Assert.Empty(tracker.ProcessFrame(new[] { 1f, 0.2f }, frame));
            Assert.Empty(tracker.ProcessFrame(new[] { 0.992f, 0.2f }, frame));
            var zone = tracker.ProcessFrame(new[] { 0.999f, 0.2f }, frame).Single();
            Assert.Equal(new Rect(4 / 32.0, 4 / 32.0, 8 / 32.0, 8 / 32.0), zone.Bounds);
            Assert.True(zone.IsFireConfirmed); // new zone
            Assert.False(tracker.ProcessFrame(new[] { 1f, 0.2f }, frame).Single().IsFireConfirmed); // the same zone again

            // Debug output: the tiles whose last scores all passed the threshold.
            Assert.Equal("0: 0.99 1.00 1.00" + Environment.NewLine, tracker.CreateDebugEvent(DateTime.UtcNow).DebugString);
        }

        [Fact]
        public void EngineGoesOnDetectingAfterAResultHandlerThrowsOnce()
        {
            var engine = FireDetectionEngine.Instance;
            var channel = Guid.NewGuid();
            var results = 0;
            Action<DetectionResult2> handler = r =>
            {
                if (r.ChannelId == channel && System.Threading.Interlocked.Increment(ref results) == 1)
                    throw new InvalidOperationException("the first result fails");
            };
            engine.DetectionCompleted += handler;
            engine.AddChannel(channel);
            try
            {
                // A new frame every 50 ms, until a second result comes or 5 s pass.
                for (var i = 0; i < 100 && results < 2; i++)
                {
                    engine.SetChannel(new DetectionChannel(channel, new List<FrameContext>(), new List<System.Drawing.Rectangle> { new System.Drawing.Rectangle(0, 0, 320, 320) }, new FrameContext(32, 32, 96, Frame(true), DateTime.UtcNow)));
                    System.Threading.Thread.Sleep(50);
                }
            }
            finally
            {
                engine.RemoveChannel(channel);
                engine.DetectionCompleted -= handler;
            }
            Assert.True(results >= 2, "results: " + results);
        }

        [Fact]
        public unsafe void PixelPathAlarmsOnFlickeringFlameColouredMotion()
        {
            var detector = new PixelFireDetector(new ColorDetectionPipeline(), FireDebugFlag.None);
            Assert.True(detector.Initialize(new Size(32, 32)));
            var motion = new byte[32, 32];
            for (var y = 0; y < 32; y++)
                for (var x = 0; x < 32; x++)
                    motion[y, x] = 1;

            var results = new List<DetectionResult>();
            for (var i = 0; i < 12; i++)
            {
                var data = Frame(i % 2 == 0);
                fixed (byte* pixels = data)
                {
                    var image = new RgbImage { Pixels = pixels, Width = 32, Height = 32, Stride = 96 };
                    var context = new FrameContext(32, 32, 96, data, DateTime.UtcNow);
                    results.Add(detector.Detect(new DetectionRequest(new DetectionFrame(32, 32, motion, new List<Detection>()), image, context)));
                }
            }

            // A steady block never flickers; flicker takes several frames to build up, then one alarm
            // is raised with the block's bounds, and the ongoing fire raises no more.
            var alarm = results.FindIndex(r => r.IsFireConfirmed);
            Assert.True(alarm > 4, "alarm at frame " + alarm);
            Assert.Equal(new Rect(0.25, 0.25, 0.5, 0.5), results[alarm].Bounds);
            Assert.DoesNotContain(results.Skip(alarm + 1), r => r.IsFireConfirmed);
        }

        [Fact]
        public unsafe void DebugDumpWritesTheFlameColouredPixelsOfTheFrame()
        {
            // The dump goes to folders named after the map, under the working directory.
            var folder = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "ColoredPixels");
            var map = new ProbabilityMap(32, 32);
            for (var y = 8; y < 24; y++)
                for (var x = 8; x < 24; x++)
                    map.Values[x + y * 32] = 1; // the block's pixels are flame-coloured
            var data = Frame(true);
            try
            {
                fixed (byte* pixels = data)
                    new FireDebugDumper(FireDebugFlag.Colors).Dump(new RgbImage { Pixels = pixels, Width = 32, Height = 32, Stride = 96 }, map, null, null, null, default(Int32Rect));
                using (var dumped = new System.Drawing.Bitmap(System.IO.Path.Combine(folder, "000000.bmp")))
                {
                    Assert.Equal(System.Drawing.Color.FromArgb(255, 140, 0).ToArgb(), dumped.GetPixel(16, 16).ToArgb(), new ColourTolerance());
                    Assert.Equal(System.Drawing.Color.Black.ToArgb(), dumped.GetPixel(2, 2).ToArgb(), new ColourTolerance());
                }
            }
            finally
            {
                if (System.IO.Directory.Exists(folder))
                    System.IO.Directory.Delete(folder, true);
            }
        }

        // The dump is saved as JPEG: colours compare within a small tolerance per channel.
        private sealed class ColourTolerance : IEqualityComparer<int>
        {
            public bool Equals(int x, int y) => Enumerable.Range(0, 3).All(i => Math.Abs(((x >> (8 * i)) & 255) - ((y >> (8 * i)) & 255)) <= 24);

            public int GetHashCode(int obj) => 0;
        }

        [Fact]
        public void ServersFeederRunsTheLoadedFireAnalystByItsChannelsLogic()
        {
            var log = new List<string>();
            var registry = PluginFolder.Load(log, "012_SmokeFireDetectorLogic", "069_FireDetection");
            Assert.Contains(log, l => l.StartsWith("Plug-in registered: SmokeFireDetector.Server (3d952e8d-a729-4348-9865-da2fb92e5801"));
            var analystId = registry.AnalystTypes.Single().GUID;
            var motion = new byte[4, 4];
            for (var y = 0; y < 4; y++)
                for (var x = 0; x < 4; x++)
                    motion[y, x] = 1;
            // The channel's analyst with its stored settings (the bytes 010's channel binding writes);
            // the events go through the server's plug-in event flow. Frames every 20 ms until the
            // condition holds or 20 s pass.
            List<Tuple<Guid, RawEvent, bool>> Run(FireLogicType logic, Func<int, byte[]> picture, Func<List<Tuple<Guid, RawEvent, bool>>, bool> done)
            {
                var settings = SmokeFireDetectorSettings.GetDefaultSettings();
                settings.FireLogicType = logic;
                var channel = Guid.NewGuid();
                var flow = new PluginEventFlow();
                var events = new List<Tuple<Guid, RawEvent, bool>>();
                flow.Raised += (c, e, alarm) => { lock (events) events.Add(Tuple.Create(c, e, alarm)); };
                using (var feeder = new AnalystFeeder(registry, flow.Raise))
                {
                    feeder.Start(new[] { new AnalystChannelSetting(channel, analystId, a010::ConfigSerializer.BinarySerializer.Serialize(settings)) });
                    var deadline = DateTime.UtcNow.AddSeconds(20);
                    for (var i = 0; DateTime.UtcNow < deadline; i++)
                    {
                        lock (events)
                            if (done(events))
                                break;
                        feeder.OnFrame(new ChannelAnalysisFrame(channel, DateTime.UtcNow, new PluginContracts.ImageFrame(32, 32, 96, picture(i)), null)
                            { Processor = new PluginContracts.FrameProcessor(4, 4, motion, new List<PluginContracts.ProcessorRegion>()) });
                        System.Threading.Thread.Sleep(20);
                    }
                }
                Assert.All(events, e => Assert.Equal(channel, e.Item1));
                Assert.All(events, e => Assert.Contains(e.Item2.GetType(), registry.EventTypes));
                return events;
            }

            // Colour logic (the default): a flickering block in a moving picture, then a still grey
            // (smoke-coloured) block, then a dark picture: one alarm, over the block.
            var colour = Run(FireLogicType.FireLogicYastr, i => i < 12 ? Frame(i % 2 == 0) : i < 20 ? Grey(i % 2 == 0) : Frame(false), e => e.Count(x => x.Item2 is SmokeFireVisualisationEvent) >= 24);
            Assert.Equal(24, colour.Count(e => e.Item2 is SmokeFireVisualisationEvent && !e.Item3));
            var alarm = Assert.Single(colour, e => e.Item2 is FireAlarmEvent);
            Assert.True(alarm.Item3);
            Assert.Equal(new Rect(0.25, 0.25, 0.5, 0.5), ((FireAlarmEvent)alarm.Item2).Rect);
            Assert.Contains(new Rect(0.25, 0.25, 0.5, 0.5), ((SmokeFireVisualisationEvent)colour[colour.IndexOf(alarm) - 1].Item2).FireRects);
            Assert.Empty(((SmokeFireVisualisationEvent)colour.Last().Item2).FireRects);

            // Neural logic (the YOLOv5 stand-in scores a tile by its flame-coloured share): the block's
            // tiles score above 0.99 on three detections in a row (a detection every 9th frame), then a
            // fire zone comes with its overlay and one alarm.
            var neural = Run(FireLogicType.FireLogicKonst, i => Frame(true), e => e.Any(x => x.Item2 is FireAlarmEvent));
            var fire = (FireAlarmEvent)Assert.Single(neural, e => e.Item2 is FireAlarmEvent && e.Item3).Item2;
            Assert.True(fire.Rect.Contains(new Point(0.5, 0.5)) && fire.Rect.Width < 0.75, fire.Rect.ToString());
            Assert.Contains(neural, e => e.Item2 is SmokeFireVisualisationEvent v && v.FireRects.Count == 1);
        }

        // The frame with a grey block (smoke-coloured) where Frame has its flame-coloured one, lighter when lit.
        private static byte[] Grey(bool lit)
        {
            var data = new byte[32 * 32 * 3];
            for (var y = 8; y < 24; y++)
                for (var x = 8; x < 24; x++)
                    for (var c = 0; c < 3; c++)
                        data[(y * 32 + x) * 3 + c] = (byte)(lit ? 170 : 130);
            return data;
        }
    }
}
