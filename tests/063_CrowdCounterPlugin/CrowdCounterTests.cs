extern alias a010;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows;
using App.Client.PluginLoading;
using CrowdCounter.Common;
using CrowdCounterPlugin;
using PluginContracts;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Tests.FaceDetector;
using Xunit;

namespace Tests.CrowdCounter
{
    public class CrowdCounterTests
    {
        [Fact]
        public void BothPluginsLoadRegisterTheEventsTheAnalystAndKeepTheHostServices()
        {
            var registry = FaceDetectorTests.LoadPlugins("063_CrowdCounterPlugin", "025_CrowdCounterPlugins");

            var events = registry.Plugins[new Guid("7abf184f-6ec2-44b5-9b16-f227169381b3")];
            Assert.Equal("Crowd counter", events.Name);
            Assert.Equal("Northwind Vision", events.Manufacturer);
            Assert.Equal(new[] { "CrowdCountEvent", "CrowdCountAlertEvent", "CrowdCountVisEvent" }, registry.EventTypes.Select(t => t.Name));
            Assert.Equal(new Guid("65051ABD-6493-4078-A187-628A1E04FCEF"), registry.AnalystTypes.Single().GUID);
            Assert.Equal("CrowdCounter", CrowdCounterBootstrap.GetSettings().Name);
            Assert.NotNull(CrowdCounterBootstrap.GetLogger());
        }

        [Fact]
        public void ServersFeederCountsMarkedHeadsPerZoneAlertsOverTheLimitAndSendsTheVisualisation()
        {
            var registry = FaceDetectorTests.LoadPlugins("063_CrowdCounterPlugin", "025_CrowdCounterPlugins");
            var analystId = new Guid("65051ABD-6493-4078-A187-628A1E04FCEF");
            var settings = CrowdCounterSettings.DefaultSettings();
            settings.DetectionAreas = new List<DetectZoneDef>
            {
                new DetectZoneDef { Name = "Left", Zone = new Rect(0, 0, 0.5, 1), CntMax = 1 },
                new DetectZoneDef { Name = "Right", Zone = new Rect(0.5, 0, 0.5, 1), CntMax = 5 },
            };
            // The channel's stored settings: the bytes 010's channel binding writes into the config.
            var channel = new SecChannel { Id = Guid.NewGuid(), UseAnalysts = true };
            channel.AttachedAnalysts.Add(analystId);
            channel.AnalystsSettings[analystId] = a010::ConfigSerializer.BinarySerializer.Serialize(settings);
            var flow = new PluginEventFlow();
            var raised = new List<Tuple<Guid, RawEvent, bool>>();
            flow.Raised += (c, e, alarm) => { lock (raised) raised.Add(Tuple.Create(c, e, alarm)); };

            // Two heads in the left zone (limit 1), one in the right (limit 5), on a 10x10 grid of a
            // 40x40 picture: dark round heads on a light ground, their boxes marked in the processor.
            var mask = new byte[10, 10];
            for (int y = 0; y < 10; y++)
                for (int x = 0; x < 10; x++)
                    mask[y, x] = 1;
            var heads = new List<ProcessorRegion> { new ProcessorRegion(1, 1, 3, 3, 4, 4), new ProcessorRegion(1, 5, 3, 7, 4, 4), new ProcessorRegion(6, 5, 8, 7, 4, 4) };
            var pixels = Enumerable.Repeat((byte)200, 120 * 40).ToArray();
            foreach (var head in heads)
                for (int y = 0; y < 40; y++)
                    for (int x = 0; x < 40; x++)
                        if (Math.Pow(x - 4 * (head.GetLeft() + head.GetRight()) / 2.0, 2) + Math.Pow(y - 4 * (head.GetTop() + head.GetBottom()) / 2.0, 2) < 16)
                            pixels[y * 120 + 3 * x] = pixels[y * 120 + 3 * x + 1] = pixels[y * 120 + 3 * x + 2] = 30;
            var frame = new ImageFrame(40, 40, 120, pixels);
            var processor = new FrameProcessor(10, 10, mask, heads);

            using (var feeder = new AnalystFeeder(registry, flow.Raise))
            {
                feeder.Start(new[] { new AnalystChannelSetting(channel.Id, analystId, channel.AnalystsSettings[analystId]) { Channel = channel } });
                // A picture every 200 ms: the first count comes 3 s after the start, not before.
                var start = DateTime.UtcNow;
                while (DateTime.UtcNow < start.AddSeconds(10) && !raised.ToArray().Any(r => r.Item2 is CrowdCountVisEvent))
                {
                    feeder.OnFrame(new ChannelAnalysisFrame(channel.Id, DateTime.UtcNow, frame, null) { Processor = processor });
                    Thread.Sleep(200);
                }
                Assert.True(DateTime.UtcNow - start > TimeSpan.FromSeconds(3));
            }

            Assert.All(raised, r => Assert.Equal(channel.Id, r.Item1));
            Assert.All(raised, r => Assert.Contains(r.Item2.GetType(), registry.EventTypes));
            Assert.Equal("0:2;1:1;", raised.Select(r => r.Item2).OfType<CrowdCountEvent>().Single().Comment);
            var alert = raised.Single(r => r.Item2 is CrowdCountAlertEvent);
            Assert.True(alert.Item3);
            Assert.Equal("Left", ((CrowdCountAlertEvent)alert.Item2).ZoneName);
            Assert.Equal(2, ((CrowdCountAlertEvent)alert.Item2).ZoneCnt);
            Assert.Equal("Too many people in the zone: \"Left\"", ((CrowdCountAlertEvent)alert.Item2).GetDescription(null).GetCombinedText());
            var vis = raised.Select(r => r.Item2).OfType<CrowdCountVisEvent>().Single();
            Assert.Equal(new[] { 2, 1 }, vis.Data.Select(d => d.Cnt));
            Assert.Equal(new[] { 1, 5 }, vis.Data.Select(d => d.MaxCnt));
        }

        [Fact]
        public void LegacySettingsLoadThroughTheTypeBinderWithTheirFixUps()
        {
            var old = CrowdCounterSettings.DefaultSettings();
            old.Mode = CrowdCounterMode.Queue;
            old.DetectionAreas[0].CntMax = 0;
            byte[] data;
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter { Binder = new OldNames() }.Serialize(stream, old);
                data = stream.ToArray();
            }

            var loaded = (CrowdCounterSettings)new BinaryDataDeserializer().Deserialize(data);

            Assert.Equal(CrowdCounterMode.Queue, loaded.Mode);
            Assert.Equal("Zone 0", loaded.DetectionAreas.Single().Name);
            Assert.Equal(100, loaded.DetectionAreas.Single().CntMax);
        }

        /// <summary>
        /// Writes the crowd counter's types under the assembly name old installations stored.
        /// </summary>
        private class OldNames : SerializationBinder
        {
            public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
            {
                assemblyName = serializedType.Assembly == typeof(CrowdCounterSettings).Assembly ? "CrowdCounterCommon" : null;
                typeName = null;
            }

            public override Type BindToType(string assemblyName, string typeName) => null;
        }
    }
}
