using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows;
using CrowdCounter.Common;
using CrowdCounterPlugin;
using G4EFVDJVMq4VsLsUOiIq;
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
        public void CountsHeadsPerZoneAlertsOverTheLimitAndSendsTheVisualisation()
        {
            var registry = FaceDetectorTests.LoadPlugins("063_CrowdCounterPlugin", "025_CrowdCounterPlugins");
            var analyst = (r4E2SfJjrYi8Q65DHhVe)Activator.CreateInstance(registry.AnalystTypes.Single());
            var raised = new List<Tuple<RawEvent, bool>>();
            analyst.HcFJjN9jIkZ = (e, alarm) => raised.Add(Tuple.Create(e, alarm));
            var settings = CrowdCounterSettings.DefaultSettings();
            settings.DetectionAreas = new List<DetectZoneDef>
            {
                new DetectZoneDef { Name = "Left", Zone = new Rect(0, 0, 0.5, 1), CntMax = 1 },
                new DetectZoneDef { Name = "Right", Zone = new Rect(0.5, 0, 0.5, 1), CntMax = 5 },
            };
            var init = new S1XxOKJV12VVLeRsrxc4();
            init.qT9JVNwE5NN.h2RJVDOJYbT = settings;
            analyst.Initialise(Guid.NewGuid(), new kkOAA6J7YFaks5XeAgZu(), init);

            // Two marked heads in the left zone (limit 1), one in the right (limit 5), on a 10x10 grid.
            var mask = new byte[10, 10];
            for (int y = 0; y < 10; y++)
                for (int x = 0; x < 10; x++)
                    mask[y, x] = 1;
            var heads = new List<monXKLJj3rFPgg4MY7tI> { new monXKLJj3rFPgg4MY7tI(1, 1, 3, 3, 4, 4), new monXKLJj3rFPgg4MY7tI(1, 5, 3, 7, 4, 4), new monXKLJj3rFPgg4MY7tI(6, 5, 8, 7, 4, 4) };
            var frame = new ImageFrame(40, 40, 120, new byte[120 * 40]);
            var processor = new FrameProcessor(10, 10, mask, heads);

            analyst.ProcessFrame(frame, processor, null);
            Assert.Empty(raised);
            Thread.Sleep(3100);
            analyst.ProcessFrame(frame, processor, null);

            Assert.Equal("0:2;1:1;", raised.Select(r => r.Item1).OfType<CrowdCountEvent>().Single().Comment);
            var alert = raised.Single(r => r.Item1 is CrowdCountAlertEvent);
            Assert.True(alert.Item2);
            Assert.Equal("Left", ((CrowdCountAlertEvent)alert.Item1).ZoneName);
            Assert.Equal(2, ((CrowdCountAlertEvent)alert.Item1).ZoneCnt);
            Assert.Equal("Too many people in the zone: \"Left\"", ((CrowdCountAlertEvent)alert.Item1).GetDescription(null).GetCombinedText());
            var vis = raised.Select(r => r.Item1).OfType<CrowdCountVisEvent>().Single();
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
