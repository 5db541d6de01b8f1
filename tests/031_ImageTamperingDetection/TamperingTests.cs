using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using App.Client.PluginLoading;
using Capture;
using Gardalor.PluginHosting;
using Gardalor.RealTimeFrameProviding;
using Tampering.Common;
using Tests.PluginLoading;
using Xunit;

namespace Tests.Tampering
{
    /// <summary>
    /// A stand-in camera channel: 160x120 BGR pictures of a textured scene, the motion detector's
    /// grid and its learnt background (the normal scene), fed to the tampering analyst the server
    /// loaded from its plug-ins folder.
    /// </summary>
    public class TamperingTests
    {
        private const int W = 160, H = 120;
        private static readonly Guid DetectorId = new Guid("37EA4B56-949B-4AB7-B8A7-80EB116BF56D");

        internal static PluginRegistry Load(List<string> log)
        {
            return PluginFolder.Load(log, "059_Tampering", "031_ImageTamperingDetection");
        }

        // Blocks of varied grey on a diagonal ramp; "turned" mirrors the view (the camera pointed elsewhere).
        private static byte[] Scene(double gain = 1.0, bool turned = false)
        {
            var data = new byte[W * H * 3];
            for (int y = 0; y < H; y++)
            for (int x = 0; x < W; x++)
            {
                int sx = turned ? W - 1 - x + 20 : x;
                int v = (int)Math.Min(255, (((sx / 8 * 37 + y / 8 * 91) % 160) + 40 + (sx + y) % 16) * gain);
                int i = (y * W + x) * 3;
                data[i] = data[i + 1] = data[i + 2] = (byte)v;
            }
            return data;
        }

        private static byte[] Blur(byte[] src, int r)
        {
            var dst = new byte[src.Length];
            for (int y = 0; y < H; y++)
            for (int x = 0; x < W; x++)
            {
                int sum = 0, n = 0;
                for (int dy = -r; dy <= r; dy++)
                for (int dx = -r; dx <= r; dx++, n++)
                    sum += src[(Math.Min(H - 1, Math.Max(0, y + dy)) * W + Math.Min(W - 1, Math.Max(0, x + dx))) * 3];
                int i = (y * W + x) * 3;
                dst[i] = dst[i + 1] = dst[i + 2] = (byte)(sum / n);
            }
            return dst;
        }

        private static readonly byte[] Background = Scene();

        private static void Feed(PluginInstance analyst, byte[] picture, DateTime time, bool motion = false)
        {
            var cells = new byte[H, W];
            for (int y = 0; motion && y < H; y++)
            for (int x = 0; x < W; x++)
                cells[y, x] = 1;
            var data = new FrameData { Header = new FrameHeader(W, H, Background, time, 24, W * 3), Mask = Enumerable.Repeat(true, W * H).ToArray() };
            analyst.ProcessFrame(new FrameHeader(W, H, (byte[])picture.Clone(), time, 24, W * 3), new MotionGrid(cells), data);
        }

        private class Session
        {
            public PluginInstance Analyst;
            public readonly List<Tuple<RawEvent, bool>> Events = new List<Tuple<RawEvent, bool>>();
            public DateTime Time = new DateTime(2026, 1, 1, 12, 0, 0);

            public void Play(byte[] picture, int frames, int motionFrames = 0)
            {
                for (int i = 0; i < frames; i++, Time = Time.AddMilliseconds(200))
                    Feed(Analyst, picture, Time, i < motionFrames);
            }

            public TamperingType Alerted => Events.Where(e => e.Item2).Select(e => ((TamperingAlertEvent)e.Item1).TamperingType).Aggregate(TamperingType.None, (a, b) => a | b);
        }

        private static Session Start(PluginRegistry registry, TamperingSettings settings = null)
        {
            var session = new Session { Analyst = (PluginInstance)Activator.CreateInstance(registry.FindType(registry.AnalystTypes, DetectorId), true) };
            session.Analyst.EventProduced = (e, alarm) => session.Events.Add(Tuple.Create(e, alarm));
            session.Analyst.StartSession(Guid.NewGuid(), new ChnAnalyticParams(), new PluginInitParams(new ChnAnalyticParams { DetectionSensorParams = settings }));
            return session;
        }

        [Fact]
        public void ServerLoadsBothTamperingPluginsFromItsPluginsFolder()
        {
            var log = new List<string>();
            var registry = Load(log);

            Assert.Equal(2, log.Count(l => l.StartsWith("Plug-in registered: Camera tampering detection")));
            Assert.Equal(new[] { typeof(TamperingAlertEvent) }, registry.EventTypes);
            Assert.Equal("TamperingDetector", registry.FindType(registry.AnalystTypes, DetectorId).Name);
        }

        [Fact]
        public void BlurredGlaringCoveredAndTurnedPicturesRaiseTheirAlertsAfterTheWarmUpAndTheAllClearFollows()
        {
            var registry = Load(new List<string>());
            var blurred = Start(registry);
            var glare = Start(registry);
            var dark = Start(registry);
            var turned = Start(registry);
            var onlyMoved = Start(registry, new TamperingSettings(TamperingType.MovedCamera, 0, 0, 0, 0, null));
            var debugDir = Path.Combine(Path.GetTempPath(), "gardalor-tdebug-" + Guid.NewGuid().ToString("N"));
            File.WriteAllText("TDEBUG", debugDir);
            Session debug;
            try
            {
                debug = Start(registry);
            }
            finally
            {
                File.Delete("TDEBUG");
            }
            // The same analyst as the server runs it: through the feeder's raw-frame kind (the picture
            // with the frame processor's grid, the background learnt from the still pictures).
            var flow = new PluginEventFlow();
            var served = new List<RawEvent>();
            flow.Raised += (c, e, alarm) => { lock (served) served.Add(e); };
            var feeder = new AnalystFeeder(registry, flow.Raise);
            var channel = Guid.NewGuid();
            feeder.Start(new[] { new AnalystChannelSetting(channel, DetectorId, null) });
            var feederTime = new DateTime(2026, 1, 1, 12, 0, 0);
            void Serve(byte[] picture, int frames)
            {
                for (int i = 0; i < frames; i++, feederTime = feederTime.AddMilliseconds(200), Thread.Sleep(5))
                    feeder.OnFrame(new ChannelAnalysisFrame(channel, feederTime, new PluginContracts.ImageFrame(W, H, W * 3, picture), null)
                        { Processor = new PluginContracts.FrameProcessor(16, 12, new byte[12, 16], new List<PluginContracts.ProcessorRegion>()) });
            }
            Serve(Scene(), 20);

            // Within the first 15 s the frames are not analysed.
            dark.Play(Scene(), 5);
            dark.Play(Scene(gain: 0.15), 40);
            Assert.Empty(dark.Events);
            Thread.Sleep(15500);

            foreach (var s in new[] { blurred, glare, dark, turned, onlyMoved, debug })
                s.Play(Scene(), 100);
            blurred.Play(Blur(Scene(), 4), 100);
            glare.Play(Enumerable.Repeat((byte)250, W * H * 3).ToArray(), 30);
            dark.Play(Scene(gain: 0.15), 100);
            turned.Play(Scene(turned: true), 100, motionFrames: 5);
            onlyMoved.Play(Scene(gain: 0.15), 100);
            Serve(Scene(), 100);
            Serve(Scene(gain: 0.15), 100);
            feeder.Dispose();
            Assert.Equal(TamperingType.CoveredCamera, served.OfType<TamperingAlertEvent>().Single().TamperingType);

            Assert.Equal(TamperingType.Defocusing, blurred.Alerted);
            Assert.True(glare.Alerted.HasFlag(TamperingType.Lightering));
            Assert.Equal(TamperingType.CoveredCamera, dark.Alerted);
            Assert.Equal(TamperingType.MovedCamera, turned.Alerted);
            Assert.Empty(onlyMoved.Events);
            // Each alert goes with an on-screen event (no alarm), and a new kind alerts at once.
            Assert.Equal(2, blurred.Events.Count);
            Assert.IsType<TamperingOnScreenEvent>(blurred.Events[0].Item1);
            Assert.False(blurred.Events[0].Item2);
            Assert.Equal("Camera tampering detected", blurred.Events[1].Item1.Comment);
            // The debug session (TDEBUG present at its start) dumped its frames as pictures.
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(debugDir, "common"), "*.png"));

            // No repeat within 30 s; after 30 s without an alert the normal picture gives the all-clear.
            dark.Play(Scene(), 10);
            Assert.Equal(2, dark.Events.Count);
            Thread.Sleep(30500);
            dark.Play(Scene(), 10);
            var clear = Assert.Single(dark.Events.Skip(2));
            Assert.IsType<TamperingNoAlertEvent>(clear.Item1);
            Assert.Equal("No camera tampering", clear.Item1.Comment);
        }
    }
}
