using System;
using System.Collections.Generic;
using System.Linq;
using App.Client.PluginLoading;
using FaceDetector.Common;
using PluginContracts;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Tests.PluginLoading;
using Xunit;

namespace Tests.FaceDetection
{
    public class FaceDetectionTests
    {
        // A grey 160x120 picture, with a 16x16 marker (the stand-in classifier's "face": saturated red) at (64, 40) when asked.
        private static ImageFrame Picture(bool face)
        {
            var data = Enumerable.Repeat((byte)128, 160 * 120 * 3).ToArray();
            if (face)
                for (var y = 40; y < 56; y++)
                    for (var x = 64; x < 80; x++)
                    {
                        data[(y * 160 + x) * 3] = 0;
                        data[(y * 160 + x) * 3 + 1] = 0;
                        data[(y * 160 + x) * 3 + 2] = 255;
                    }
            return new ImageFrame(160, 120, 480, data);
        }

        // The frame processor's 20x15 cell map with one region (cells 6..13 x 3..10) around the face.
        private static FrameProcessor Map()
        {
            var mask = new byte[15, 20];
            for (var y = 3; y <= 10; y++)
                for (var x = 6; x <= 13; x++)
                    mask[y, x] = 1;
            return new FrameProcessor(20, 15, mask, new List<ProcessorRegion> { new ProcessorRegion(6, 3, 13, 10, 8, 64) });
        }

        [Fact]
        public void LoadedChannelComponentFindsTheFaceInTheMapRegionAndRaisesItsEvents()
        {
            var log = new List<string>();
            var registry = PluginFolder.Load(log, "018_FaceDetection");
            Assert.Contains(log, l => l.StartsWith("Plug-in registered: Face detection (c485ab38-cd38-4791-b7d0-6b9a9cc50764, Northwind Systems)"));
            var channel = (VideoAnalyst)Activator.CreateInstance(registry.AnalystTypes.Single());
            var channelId = Guid.NewGuid();
            var init = new AnalystInitialisation();
            init.StoredSettings.Settings = new FaceDetectorSettings(FdModes.Basic);
            channel.Initialise(channelId, new AnalystHost(), init);
            var events = new List<Tuple<RawEvent, bool>>();
            channel.RaiseAnalystEvent = (e, alarm) => events.Add(Tuple.Create(e, alarm));

            // No map, or no face in the region: nothing.
            channel.ProcessFrame(Picture(true), null, null);
            channel.ProcessFrame(Picture(false), Map(), null);
            Assert.Empty(events);

            // The face: one event with all faces, then one per face, none an alarm.
            channel.ProcessFrame(Picture(true), Map(), null);
            Assert.Equal(new[] { "FacesDetectedResultsEvent", "FaceDetectedEvent" }, events.Select(e => e.Item1.GetType().Name));
            Assert.DoesNotContain(events, e => e.Item2);
            var all = (FacesDetectedResultsEvent)events[0].Item1;
            Assert.Equal(channelId, all.ChannelId);
            var face = Assert.Single(all.Faces);
            var one = (FaceDetectedEvent)events[1].Item1;
            Assert.Equal(new[] { face.Left, face.Top, face.Right, face.Bottom }, new[] { one.L, one.T, one.R, one.B });
            // Inside the searched region (cells 6..13 x 3..10 = 48..112 x 24..88 pixels).
            Assert.True(face.Left >= 0.3 && face.Right <= 0.7 && face.Top >= 0.2 && face.Bottom <= 88 / 120.0 && face.Width > 0, face.ToString());
        }

        internal class Config : ICommonConfigController
        {
            public readonly CommonConfig Common = new CommonConfig();
            public CommonConfig GetCommonConfig() => Common;
            public event Action ConfigOnServerChanged { add { } remove { } }
            public void OnConfigChangedCritical() { }
        }

        [Fact]
        public void ChannelWithoutStoredSettingsRunsItsLegacyModeFromTheServersConfiguration()
        {
            var registry = PluginFolder.Load(null, "018_FaceDetection");
            var config = new Config();
            var channel = new SecChannel { Id = Guid.NewGuid(), IsLegacyFaceDetectorEnabled = true, LegacyFaceDetectorMode = (int)FdModes.SimpleDetection };
            config.Common.ChannelsConfig.RootSecObject.channels.Add(channel);
            // The map region around the face, but no cell of it with motion: the simple detection searches
            // only where motion is, the default (basic) mode the whole region.
            var still = new FrameProcessor(20, 15, new byte[15, 20], new List<ProcessorRegion> { new ProcessorRegion(6, 3, 13, 10, 8, 64) });
            int Faces(bool legacy)
            {
                channel.IsLegacyFaceDetectorEnabled = legacy;
                var events = new List<RawEvent>();
                var setting = new AnalystChannelSetting(channel.Id, registry.AnalystTypes.Single().GUID, null) { Channel = channel, Configuration = new ServerSystemConfiguration(config) };
                using (var session = new VideoAnalysts().Start(registry.AnalystTypes.Single(), setting, (c, e, alarm) => events.Add(e), registry))
                    session.OnFrame(new ChannelAnalysisFrame(channel.Id, DateTime.Now, Picture(true), null) { Processor = still });
                return events.OfType<FaceDetectedEvent>().Count();
            }
            Assert.Equal(0, Faces(legacy: true));
            Assert.Equal(1, Faces(legacy: false));
        }
    }
}
