using System;
using System.Collections.Generic;
using System.Linq;
using AbandonedObject.Common;
using AbandonedObjectDetection;
using G4EFVDJVMq4VsLsUOiIq;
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
        public void LoadedDetectorAlertsOnceForAnObjectLeftInTheZoneForTheAlarmTime()
        {
            var log = new List<string>();
            var registry = PluginFolder.Load(log, "074_AbandonedObjectDetection");
            Assert.Contains(log, l => l.StartsWith("Plug-in registered: AbandonedObject.Server (fe9e559d-b9a8-496e-aa15-86715c864b11"));
            var detector = (RealTimeFramesAnalysisPlugin)Activator.CreateInstance(registry.AnalystTypes.Single());

            // Settings: 60 s alarm time, fast mode (a frame every 250 ms), a zone over the middle of the picture.
            var settings = AbandonedObjectSettings.DefaultSettings();
            settings.PerfMode = PerfMode.HighPerformance;
            var map = new byte[30, 40];
            for (var y = 8; y < 22; y++)
                for (var x = 10; x < 30; x++)
                    map[y, x] = 1;
            settings.Zone = new GUISDK.ZoneBase(map);
            var init = new S1XxOKJV12VVLeRsrxc4();
            init.qT9JVNwE5NN.h2RJVDOJYbT = settings;
            detector.Initialise(Guid.NewGuid(), new kkOAA6J7YFaks5XeAgZu(), init);
            Assert.Equal(TimeSpan.FromMilliseconds(250), detector.ProcessingInterval);
            var events = new List<Tuple<RawEvent, bool, int>>();
            var frame = 0;
            detector.HcFJjN9jIkZ = (e, alarm) => events.Add(Tuple.Create(e, alarm, frame));

            // A frame every 7 s; the object is put down at frame 30 (210 s) and stays.
            var t0 = new DateTime(2026, 1, 1, 12, 0, 0);
            for (frame = 0; frame < 45; frame++)
                detector.ProcessFrame(new ImageInfo(320, 240, 960, Scene(frame >= 30), t0.AddSeconds(7 * frame)), new MacroscopSdk.FrameContext(), new FrameOptions());

            // One alert, once the object has stayed about the alarm time (frame 38, 56 s later), over the object.
            var alert = Assert.Single(events);
            Assert.IsType<AbandonedObjectAlertEvent>(alert.Item1);
            Assert.True(alert.Item2);
            Assert.Equal(38, alert.Item3);
            Assert.Equal(t0.AddSeconds(7 * 38), alert.Item1.EventTime);
            var box = ((AbandonedObjectAlertEvent)alert.Item1).Rect;
            Assert.True(box.Contains(new System.Windows.Point(160 / 320.0, 120 / 240.0)), box.ToString());
            Assert.True(box.Width < 0.3 && box.Height < 0.4, box.ToString());
        }
    }
}
