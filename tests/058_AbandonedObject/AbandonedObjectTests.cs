using System;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using AbandonedObject.Common;
using AbandonedObjectModule;
using Gardalor.RealTimeFrameProviding;
using Tests.FaceDetector;
using Xunit;

namespace Tests.AbandonedObject
{
    public class AbandonedObjectTests
    {
        /// <summary>Zone names as the server's converter gives them: one known zone.</summary>
        private class ZoneNames : RealProxy
        {
            private readonly Guid _zone;
            public ZoneNames(Guid zone) : base(typeof(IToStringConverter)) { _zone = zone; }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var args = call.Args;
                var known = (Guid)args[0] == _zone;
                args[1] = known ? "Hall" : null;
                return new ReturnMessage(known, args, args.Length, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void LoadedPluginRegistersItsThreeEventTypes()
        {
            var registry = FaceDetectorTests.LoadPlugins("AbandonedObject.Common");

            Assert.Equal("AbandonedObject.Common", registry.Plugins[new Guid("AF3C58E2-68B4-4B7C-8C5A-F01B89B6DBC1")].Name);
            Assert.Equal(new[] { "AbandonedObjectWarningEvent", "AbandonedObjectAlertEvent", "AbandonedObjectDeleteEvent" },
                registry.EventTypes.Select(t => t.Name));
        }

        [Fact]
        public void AlertNamesItsZoneOrTheFallback()
        {
            var zone = Guid.NewGuid();
            var converter = (IToStringConverter)new ZoneNames(zone).GetTransparentProxy();

            var alert = new AbandonedObjectAlertEvent(Guid.NewGuid(), zone, new Rect(0.1, 0.1, 0.2, 0.2), DateTime.Now);
            Assert.Equal("Zone: \"Hall\"", alert.GetDescription(converter).GetCombinedText());
            var unknown = new AbandonedObjectAlertEvent(Guid.NewGuid(), Guid.NewGuid(), new Rect(), DateTime.Now);
            Assert.Equal("Zone: \"Unknown zone\"", unknown.GetDescription(converter).GetCombinedText());
        }

        [Fact]
        public void StoredSettingsReadBackThroughTheSerializerWithTheirDefaults()
        {
            var settings = AbandonedObjectSettings.DefaultSettings();
            settings.AlarmTime = TimeSpan.FromSeconds(15);
            byte[] buffer;
            using (var stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, settings);
                buffer = stream.ToArray();
            }

            var read = (AbandonedObjectSettings)new SettingsSerializer().Deserialize(buffer);
            Assert.Equal(TimeSpan.FromSeconds(15), read.AlarmTime);
            Assert.Equal(PerfMode.HighReliability, read.PerfMode);
            Assert.Equal(DetectionSensitivity.Medium, read.Sensitivity);
            Assert.Equal(new Rect(0.3, 0.3, 0.5, 0.5), read.MaxObjectSizeRect);
        }
    }
}
