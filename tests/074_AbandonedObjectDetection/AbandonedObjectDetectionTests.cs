extern alias a010;

using System;
using System.Collections.Generic;
using System.Linq;
using AbandonedObject.Common;
using App.Client.PluginLoading;
using AbandonedObjectDetection;
using PluginContracts;
using Gardalor.RealTimeFrameProviding;
using MacroscopSdk;
using Tests.PluginLoading;
using Xunit;

namespace Tests.AbandonedObjectDetection
{
    public class AbandonedObjectDetectionTests
    {
        // A flat gray 320x240 frame, with a 40x40 checkered object at (140, 100) when it is there.
        private static byte[] Scene(bool withObject)
        {
            var data = Enumerable.Repeat((byte)100, 320 * 240 * 3).ToArray();
            if (withObject)
                for (var y = 100; y < 140; y++)
                    for (var x = 140; x < 180; x++)
                        for (var c = 0; c < 3; c++)
                            data[(y * 320 + x) * 3 + c] = (byte)(((x / 4 + y / 4) % 2) == 0 ? 230 : 20);
            return data;
        }

        [Fact]
        public void ServersFeederRunsTheLoadedDetectorWhichAlertsOnceForAnObjectLeftInTheZoneForTheAlarmTime()
        {
            var log = new List<string>();
            var registry = PluginFolder.Load(log, "AbandonedObject.Common", "074_AbandonedObjectDetection");
            Assert.Contains(log, l => l.StartsWith("Plug-in registered: AbandonedObject.Server (fe9e559d-b9a8-496e-aa15-86715c864b11"));
            var analystId = registry.AnalystTypes.Single().GUID;

            // Settings: 60 s alarm time, fast mode (a frame every 250 ms), a zone over the middle of
            // the picture, stored as the bytes 010's channel binding writes.
            var settings = AbandonedObjectSettings.DefaultSettings();
            settings.PerfMode = PerfMode.HighPerformance;
            var map = new byte[30, 40];
            for (var y = 8; y < 22; y++)
                for (var x = 10; x < 30; x++)
                    map[y, x] = 1;
            settings.Zone = new GUISDK.ZoneBase(map);
            var channel = Guid.NewGuid();
            var flow = new PluginEventFlow();
            var events = new List<Tuple<Guid, RawEvent, bool>>();
            flow.Raised += (c, e, alarm) => { lock (events) events.Add(Tuple.Create(c, e, alarm)); };

            // A frame every 7 s of its time (given at 250 ms intervals, the fast mode's sampling, so a busy
            // machine drops none); the object is put down at frame 30 (210 s), stays, and is taken away at
            // frame 45.
            var t0 = new DateTime(2026, 1, 1, 12, 0, 0);
            using (var feeder = new AnalystFeeder(registry, flow.Raise))
            {
                feeder.Start(new[] { new AnalystChannelSetting(channel, analystId, a010::ConfigSerializer.BinarySerializer.Serialize(settings)) });
                void Give(int from, int to)
                {
                    for (var frame = from; frame < to; frame++)
                    {
                        feeder.OnFrame(new ChannelAnalysisFrame(channel, t0.AddSeconds(7 * frame), new ImageInfo(320, 240, 960, Scene(frame >= 30 && frame < 45), t0.AddSeconds(7 * frame)), null));
                        System.Threading.Thread.Sleep(250);
                    }
                }
                Give(0, 45);
                // The analyst's thread may still be on the last frames (a busy machine: up to its queue's 25): the alert, then the object taken away.
                var deadline = DateTime.UtcNow.AddSeconds(60);
                while (DateTime.UtcNow < deadline && events.Count == 0)
                    System.Threading.Thread.Sleep(100);
                Give(45, 60);
                System.Threading.Thread.Sleep(3000);
            }

            // One alert, once the object has stayed about the alarm time (frame 38, 56 s later), over
            // the object; none when it is taken away.
            var alert = Assert.Single(events);
            Assert.Equal(channel, alert.Item1);
            Assert.Contains(alert.Item2.GetType(), registry.EventTypes);
            Assert.IsType<AbandonedObjectAlertEvent>(alert.Item2);
            Assert.True(alert.Item3);
            Assert.Equal(t0.AddSeconds(7 * 38), alert.Item2.EventTime);
            var box = ((AbandonedObjectAlertEvent)alert.Item2).Rect;
            Assert.True(box.Contains(new System.Windows.Point(160 / 320.0, 120 / 240.0)), box.ToString());
            Assert.True(box.Width < 0.3 && box.Height < 0.4, box.ToString());
        }

        [Fact]
        public void PerformanceModeSetsTheSamplingIntervalAndSensitivityTheStaticThreshold()
        {
            var settings = AbandonedObjectSettings.DefaultSettings();
            Assert.Equal(TimeSpan.FromSeconds(1), new SamplingIntervalProvider().CalculateAlarmTime(settings));
            settings.PerfMode = PerfMode.HighPerformance;
            Assert.Equal(TimeSpan.FromMilliseconds(250), new SamplingIntervalProvider().CalculateAlarmTime(settings));
            settings.PerfMode = (PerfMode)7;
            Assert.Throws<ArgumentException>(() => new SamplingIntervalProvider().CalculateAlarmTime(settings));

            // 60 s alarm time: 10 baseline frames, 10 * 3 ln 2 recent ones; the threshold falls as the sensitivity rises.
            settings.Sensitivity = DetectionSensitivity.Minimum;
            var parameters = DetectorParameterFactory.CreateDetectorParameters(settings);
            Assert.Equal(30.0, parameters.StaticThreshold);
            Assert.Equal(20, parameters.RecentFrames);
            settings.Sensitivity = DetectionSensitivity.Maximum;
            Assert.Equal(10.0, DetectorParameterFactory.CreateDetectorParameters(settings).StaticThreshold);
        }
    }
}
