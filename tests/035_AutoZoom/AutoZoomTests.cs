using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using AutoZoom;
using Tests.PluginLoading;
using Xunit;

namespace Tests.AutoZoom
{
    public class AutoZoomTests
    {
        [Fact]
        public void RegistersTheAutoZoomEventTypeUnderItsName()
        {
            var plugin = PluginFolder.Load().Plugins[new Guid("a82d87c3-7cf2-421d-aa70-4a6583d1e0c6")];

            Assert.Equal("Auto zoom", plugin.Name);
            Assert.Equal(new[] { typeof(AutoZoomEvent).FullName }, plugin.EventTypes.Select(t => t.FullName));
        }

        [Fact]
        public void EventCarriesItsZoomRectAcrossSerialization()
        {
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, new AutoZoomEvent(new Rect(0.25, 0.2, 0.5, 0.5)));
            stream.Position = 0;

            Assert.Equal(new Rect(0.25, 0.2, 0.5, 0.5), ((AutoZoomEvent)formatter.Deserialize(stream)).ZoomRect);
        }

        [Fact]
        public void SettingsDefaultAndClamp()
        {
            var settings = new AutoZoomSettings(null);
            Assert.Equal(new[] { 2, 0.05, 0.10, 1, 1 },
                new[] { settings.ZoomCoefficient, settings.MinObjectWidth, settings.MinObjectHeight, settings.MaxObjectWidth, settings.MaxObjectHeight });
            Assert.True(settings.MergeAllObjects);

            settings.ZoomCoefficient = 5;
            Assert.Equal(3, settings.ZoomCoefficient);
            settings.ZoomCoefficient = 1;
            Assert.Equal(1.2, settings.ZoomCoefficient);
            settings.MaxObjectWidth = 0.6;
            settings.MinObjectWidth = 0.9;
            Assert.Equal(0.5, settings.MinObjectWidth, 10);
            settings.MaxObjectWidth = 0.1;
            Assert.Equal(0.6, settings.MaxObjectWidth, 10);

            var copy = new AutoZoomSettings(settings);
            Assert.Equal(new[] { 1.2, 0.5, 0.6 }, new[] { copy.ZoomCoefficient, copy.MinObjectWidth, copy.MaxObjectWidth });
        }
    }
}
