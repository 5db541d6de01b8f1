using System;
using System.Collections.Generic;
using System.Linq;
using ActivityMonitoring.Common;
using G4EFVDJVMq4VsLsUOiIq;
using Gardalor.RealTimeFrameProviding;
using MacroscopActivityMonitoring;
using MZsVJXm1JG16hIYv0Zve;
using Tests.PluginLoading;
using Xunit;

namespace Tests.ActivityMonitorAnalyst
{
    public class ActivityMonitorTests
    {
        // A 20x10 grid zone covering the columns from..to.
        private static MonitoringZone Zone(string name, int from, int to)
        {
            var map = new byte[10, 20];
            for (var y = 0; y < 10; y++)
                for (var x = from; x <= to; x++)
                    map[y, x] = 1;
            return new MonitoringZone(map, name, TimeSpan.FromSeconds(2));
        }

        // The frame processor's change map with motion in the columns from..to (none when from < 0).
        private static FrameProcessor Motion(int from, int to)
        {
            var mask = new byte[10, 20];
            for (var y = 0; y < 10 && from >= 0; y++)
                for (var x = from; x <= to; x++)
                    mask[y, x] = 1;
            return new FrameProcessor(20, 10, mask, new List<monXKLJj3rFPgg4MY7tI>());
        }

        [Fact]
        public void LoadedAnalystTracksZoneActivityAndRaisesItsEvents()
        {
            var registry = PluginFolder.Load(null, "048_MacroscopActivityMonitoring");
            var analyst = (ReportGeneratorBase)Activator.CreateInstance(registry.AnalystTypes.Single());

            var settings = ActivityMonitoringSettings.DefaultSettings();
            settings.MonitoringZones = new List<MonitoringZone> { Zone("Till", 0, 9), Zone("Shelf", 10, 19) };
            var init = new S1XxOKJV12VVLeRsrxc4();
            init.qT9JVNwE5NN.h2RJVDOJYbT = settings;
            analyst.Initialise(Guid.NewGuid(), new kkOAA6J7YFaks5XeAgZu(), init);
            var events = new List<Tuple<RawEvent, bool>>();
            analyst.HcFJjN9jIkZ = (e, alarm) => events.Add(Tuple.Create(e, alarm));

            var t0 = new DateTime(2026, 1, 1, 12, 0, 0);
            List<string> Frame(double seconds, FrameProcessor motion)
            {
                events.Clear();
                analyst.ProcessFrame(new MZsVJXm1JG16hIYv0Zve.q8jPRnJBGafIgttPjK4a(new ImageFrame(20, 10, 60, new byte[600]), t0.AddSeconds(seconds)), motion, null);
                return events.Select(e => e.Item1.GetType().Name.Replace("ActivityMonitoring", "") + (e.Item2 ? "!" : "")).ToList();
            }

            // Motion in the till only: the first frame sends the overlay and report events of both
            // zones; the shelf, never moving, turns inactive (an alarm).
            Assert.Equal(new[] { "VisualisatorEvent", "ReportEvent", "VisualisatorEvent", "ReportEvent", "InactiveEvent!" }, Frame(0, Motion(0, 9)));
            // No motion: the till stands by within its 2 s, then turns inactive; motion makes it active again.
            Assert.Empty(Frame(1, Motion(-1, -1)));
            Assert.Equal(new[] { "InactiveEvent!" }, Frame(2.5, Motion(-1, -1)));
            Assert.Equal(new[] { "ActiveEvent" }, Frame(3, Motion(2, 3)));

            // Zones for the host: their ids and names.
            Assert.Equal(settings.MonitoringZones.Select(z => z.Id + " " + z.Name), analyst.CreateAnalystZones(settings).Select(z => z.Id + " " + z.Name));
            Assert.Empty(analyst.CreateAnalystZones(null));
        }
    }
}
