using System;
using System.Linq;
using System.Windows;
using MotionBlur.Common;
using MotionBlur.Plugin;
using Tests.PluginLoading;
using Xunit;

namespace Tests.MotionBlur
{
    public class MotionBlurTests
    {
        [Fact]
        public void InitializeGivesThePluginItsLocalizationContext()
        {
            var plugin = PluginFolder.Load().Plugins[new Guid("D1DF4D7D-05D4-4895-8327-C095B9ACF7FB")];

            Assert.Equal("MotionBlur.Common", plugin.Name);
            Assert.Equal("MotionBlur", global::MotionBlur.Plugin.PluginHost.GetContext().Name);
            Assert.Equal("Zone", global::MotionBlur.Plugin.PluginHost.GetContext().GetString("Plugins.MotionBlur.ZoneName"));
        }

        [Fact]
        public void DefaultSettingsHoldOneFullFrameZone()
        {
            var settings = ChannelSpecificSettings.GetDefaultSettings();

            var zone = settings.BlurZones.Single();
            Assert.Equal("Zone 1", zone.Name);
            Assert.Equal(new[] { new Point(0, 0), new Point(1, 1) }, zone.PolygonPoints);
            Assert.Equal(BlurOptions.Medium, new ChannelSpecificSettings(settings).BlurOptions);
        }

        [Fact]
        public void ZoneKeepsItsOwnCopyOfThePoints()
        {
            var points = new[] { new Point(0.1, 0.2), new Point(0.3, 0.4) };
            var zone = new BlurZone(Guid.NewGuid(), points, "z");
            points[0] = new Point(0.9, 0.9);

            Assert.Equal(new Point(0.1, 0.2), zone.PolygonPoints[0]);
        }
    }
}
