using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Gardalor.Rest.Exceptions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PluginHost;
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
        public void DetectionEngineIsNotReadyWithoutThePeopleDetectorModule()
        {
            // No neural network module 35FC4843 is installed here: the detector reports it, the engine stays off.
            Assert.False(QueueDetectionEngine.Instance.IsReady);
        }
    }
}
