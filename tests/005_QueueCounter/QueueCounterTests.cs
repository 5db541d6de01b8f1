using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using App.Client.PluginLoading;
using PluginContracts;
using Gardalor.PluginHosting;
using Gardalor.Rest.Exceptions;
using Newtonsoft.Json;
using QueueCounter.Common;
using QueueCounter.Integration;
using Tests.PluginLoading;
using Xunit;

namespace Tests.QueueCounter
{
    public class QueueCounterTests
    {
        // The host's JSON serializer for plug-in REST settings (the DTOs are internal, the zones bound by constructor).
        private class JsonRestSerializer : IRestSerializer
        {
            public string Serialize(object value) => JsonConvert.SerializeObject(value);

            public T Deserialize<T>(string json) => JsonConvert.DeserializeObject<T>(json);
        }

        [Fact]
        public void ServerLoadsTheQueueCounterPluginWithItsEventTypes()
        {
            var log = new List<string>();
            var registry = PluginFolder.Load(log, "005_QueueCounter");

            Assert.Contains(log, l => l.StartsWith("Plug-in registered: Queue counter (b2cf10dc-70e2-49a8-a88e-4dada259e575, Brightline Systems Inc)"));
            Assert.Equal(new[] { "QueueCountEvent", "VisualizationEvent", "QueueCountAlertEvent", "ModuleNotInstalledEvent", "NnEngineNotInitializedEvent" },
                registry.EventTypes.Select(t => t.Name));
        }

        [Fact]
        public void QueueCountEventGivesEachZonesCountSkippingBrokenPairs()
        {
            var zones = new QueueCountEvent("1:3;2:0;;x:4;5;3:7").ZoneDatas;

            Assert.Equal(new[] { 1, 2, 3 }, zones.Select(z => z.ZoneNumber));
            Assert.Equal(new[] { 3, 0, 7 }, zones.Select(z => z.Count));
        }

        [Fact]
        public void AlertDescriptionNamesTheZone()
        {
            var alert = new QueueCountAlertEvent(Guid.NewGuid(), "Till 2", 12, DateTime.UtcNow);

            Assert.Equal("Queue counting zone: \"Till 2\"", alert.GetDescription(null).GetCombinedText());
        }

        [Fact]
        public void RestReadsDefaultsAndWritesValidatedZones()
        {
            var handler = new QueueCounterRestHandler(new JsonRestSerializer());

            var json = handler.SerializeSettings(new PluginConfiguration());
            var zone = JsonConvert.DeserializeObject<dynamic>(json).ChannelSettings.DetectionZones[0];
            Assert.Equal("Zone 1", (string)zone.Contour.Name);
            Assert.Equal((int)SmoothingMode.Interval10Sec, (int)zone.SmoothingMode);
            Assert.Equal((int)Sensitivity.Medium, (int)zone.Sensitivity);
            Assert.Equal(0, (int)zone.MaxAllowedCount);

            string Body(params string[] names) => "{\"ChannelSettings\":{\"DetectionZones\":[" + string.Join(",", names.Select(n =>
                "{\"Id\":\"" + Guid.NewGuid() + "\",\"Contour\":{\"Name\":\"" + n + "\"},\"SmoothingMode\":0,\"Sensitivity\":2,\"MaxAllowedCount\":5,\"ShouldAlertOnMaxCount\":true}")) + "]}}";
            var current = handler.DeserializeSettings(Body("Entry", "Till 2"), new PluginConfiguration());
            Assert.Equal(new[] { "Entry", "Till 2" }, ((ChannelSpecificSettings)current.Settings).DetectionZones.Select(z => z.Name));
            Assert.Equal(5, ((ChannelSpecificSettings)current.Settings).DetectionZones[1].MaxAllowedCount);
            // A body without zones keeps the current ones.
            Assert.Same(((ChannelSpecificSettings)current.Settings).DetectionZones, ((ChannelSpecificSettings)handler.DeserializeSettings("{}", current).Settings).DetectionZones);

            Assert.Throws<RestParsingException>(() => handler.DeserializeSettings(Body("a", "b", "c", "d", "e", "f", "g"), current));
            Assert.Throws<RestParsingException>(() => handler.DeserializeSettings(Body("Eleven char"), current));
            Assert.Throws<RestParsingException>(() => handler.DeserializeSettings(Body("Till-2"), current));
            Assert.Throws<RestParsingException>(() => handler.DeserializeSettings(Body(), current));
        }
    }
}
