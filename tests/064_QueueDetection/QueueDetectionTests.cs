using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Gardalor.Rest.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PluginHost;
using GUISDK;
using QueueCounter.Common;
using QueueDetection;
using QueueZone = QueueDetection.QueueZone;
using Tests.PluginLoading;
using Xunit;

namespace Tests.QueueDetection
{
    public class QueueDetectionTests
    {
        private static readonly Guid QueueAnalyst = Guid.Parse("35FC4843-AE5F-4954-8C38-B899224ED576");

        private static QueueZone Zone(string name, int count)
        {
            var zone = new QueueZone(Guid.NewGuid(), name, new[] { new Point(0, 0), new Point(1, 1) }, Sensitivity.Medium, 5, SmoothingMode.Interval10Sec, true);
            zone.SetCurrentCount(count);
            return zone;
        }

        [Fact]
        public void LoadedPluginAnswersTheQueueRoutesFromTheServersChannelsAndAnalysts()
        {
            var log = new List<string>();
            var registry = PluginFolder.Load(log, "064_QueueDetection");
            Assert.Contains(log, l => l.StartsWith("Plug-in registered: Queue REST API plugin (c4476c10-aa8e-4775-84e7-de72995f4f7d"));
            var handler = (IRequestHandler)registry.RequestHandlers.Single();

            // The server's channels: one with the queue analyst, one disabled, one without it.
            var server = registry.GetServerContext();
            ChannelInfo Channel(string name, bool queue, bool disabled)
            {
                var c = new ChannelInfo { Id = Guid.NewGuid(), Name = name, IsDisabled = disabled };
                if (queue)
                    c.AttachedAnalysts.Add(QueueAnalyst);
                server.GetConfiguration().AddChannel(c);
                return c;
            }
            var till = Channel("Till", true, false);
            Channel("Closed till", true, true);
            var door = Channel("Door", false, false);
            IReadOnlyList<QueueZone> zones = new[] { Zone("Lane 1", 3), Zone("Lane 2", 0) };
            server.GetAnalystService().SetAnalyst(till.Id, QueueAnalyst, args => zones);

            // GET /api/queues: the enabled queue channels with their zones' counts.
            Assert.True(handler.TryMatch("/api/queues", out var all));
            var list = JObject.FromObject(all.Execute());
            var channel = (JObject)list["queue_channels"].Single();
            Assert.Equal("Till", (string)channel["name"]);
            Assert.Equal(new[] { "Lane 1:3", "Lane 2:0" }, channel["zones"].Select(z => (string)z["name"] + ":" + (int)z["count"]));

            // GET /api/queues/{id}: that channel; a channel without the analyst gives the error object.
            Assert.True(handler.TryMatch("/api/queues/" + till.Id, out var one));
            var data = JObject.Parse(JsonConvert.SerializeObject(one.Execute()));
            Assert.Equal(till.Id, (Guid)data["id"]);
            Assert.Equal(2, data["zones"].Count());
            Assert.True(handler.TryMatch("/api/queues/" + door.Id, out var none));
            Assert.Equal("queue counting module is not enabled on the channel", Assert.IsType<RestUnknownException>(none.Execute()).Message);

            // Other paths are left to other handlers.
            Assert.False(handler.TryMatch("/api/queues/till", out _));
            Assert.False(handler.TryMatch("/api/faces", out _));
        }

        [Fact]
        public void ZoneCountIsTheWeightedMeanOfTheSmoothingWindow()
        {
            var zone = Zone("Lane", 0);
            var t0 = new DateTime(2026, 1, 1, 12, 0, 0);

            zone.AddCount(new KeyValuePair<DateTime, int>(t0, 2), TimeSpan.FromSeconds(10));
            Assert.Equal(2, zone.GetCurrentCount());
            zone.AddCount(new KeyValuePair<DateTime, int>(t0.AddSeconds(5), 4), TimeSpan.FromSeconds(10));
            Assert.Equal(3, zone.GetCurrentCount()); // (2 + 2*4) / 3 = 3.33
            // The first sample leaves the 10 s window: (4 + 2*6) / 3 = 5.33.
            zone.AddCount(new KeyValuePair<DateTime, int>(t0.AddSeconds(12), 6), TimeSpan.FromSeconds(10));
            Assert.Equal(5, zone.GetCurrentCount());
        }

        [Fact]
        public void QueueAnalystCountsThePeopleInEachZoneAlertsOverTheLimitAndGivesTheZonesToTheRestSide()
        {
            var registry = PluginFolder.Load(null, "005_QueueCounter", "064_QueueDetection");
            var analyst = (QueueCounterAnalyst)Activator.CreateInstance(registry.FindType(registry.AnalystTypes, QueueAnalyst), true);
            var events = new List<Tuple<Gardalor.RealTimeFrameProviding.RawEvent, bool>>();
            analyst.RaiseAnalystEvent = (e, alarm) => events.Add(Tuple.Create(e, alarm));
            // the lane (left half, at most 1 person, alerts) and the exit (right half)
            ZonePolygon Half(string name, double left) => new ZonePolygon(name, new[] { new Point(left, 0), new Point(left + 0.5, 0), new Point(left + 0.5, 1), new Point(left, 1) });
            var lane = new QueueDetectionZone(Guid.NewGuid(), Half("Lane", 0), SmoothingMode.None, Sensitivity.Medium, 1, true);
            var exit = new QueueDetectionZone(Guid.NewGuid(), Half("Exit", 0.5), SmoothingMode.None, Sensitivity.Medium, 0, false);
            var init = new PluginContracts.AnalystInitialisation();
            init.StoredSettings.Settings = new ChannelSpecificSettings(new List<QueueDetectionZone> { lane, exit });
            var channel = Guid.NewGuid();
            analyst.Initialise(channel, new PluginContracts.AnalystHost(), init);
            // no people detector model is installed here: the host is told, the engine is not started
            Assert.IsType<global::QueueCounter.Common.Events.ModuleNotInstalledEvent>(events.Single().Item1);
            analyst.ProcessFrame(new PluginContracts.ImageFrame(160, 120, 480, new byte[480 * 120]), null, null);

            // detection passes (boxes in pixels of the 160x120 picture): 2 people in the lane and 1 in the exit,
            // then the lane empties, then 2 again, one of them on the border (half in each zone: share 0.5, Medium, counts in both)
            var t0 = DateTime.UtcNow;
            DetectedPerson Person(double x) => new DetectedPerson(new Rect(x, 30, 20, 60), 0.9f);
            analyst.OnDetectionCompleted(new ChannelSnapshot(channel, new[] { Person(10), Person(30), Person(120) }, t0));
            analyst.OnDetectionCompleted(new ChannelSnapshot(channel, new[] { Person(120) }, t0.AddSeconds(1)));
            analyst.OnDetectionCompleted(new ChannelSnapshot(channel, new[] { Person(10), Person(70) }, t0.AddSeconds(2)));
            analyst.OnDetectionCompleted(new ChannelSnapshot(Guid.NewGuid(), new[] { Person(10) }, t0.AddSeconds(3)));
            Assert.Equal(new[] { "1:2;2:1;", "1:0;2:1;", "1:2;2:1;" }, events.Select(e => e.Item1).OfType<QueueCountEvent>().Select(e => e.Comment));
            var alerts = events.Where(e => e.Item1 is QueueCountAlertEvent).ToList();
            Assert.Equal(2, alerts.Count);
            Assert.All(alerts, a => Assert.True(a.Item2));
            Assert.Equal("Lane", ((QueueCountAlertEvent)alerts[1].Item1).ZoneName);
            Assert.Equal(6, events.Count(e => e.Item1.GetType() == typeof(global::QueueCounter.Common.Events.VisualizationEvent)));

            // the REST side reads the channel's zones with their counts from the analyst
            var handler = (IRequestHandler)registry.RequestHandlers.Single();
            Assert.True(handler.TryMatch("/api/queues/" + channel, out var one));
            var data = JObject.Parse(JsonConvert.SerializeObject(one.Execute()));
            Assert.Equal(new[] { "Lane:2", "Exit:1" }, data["zones"].Select(z => (string)z["name"] + ":" + (int)z["count"]));
        }

        [Fact]
        public void DetectionEngineIsNotReadyWithoutThePeopleDetectorModule()
        {
            // No neural network module 35FC4843 is installed here: the detector reports it, the engine stays off.
            Assert.False(QueueDetectionEngine.Instance.IsReady);
        }
    }
}
