using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using App.Client.PluginLoading;
using AutoZoom;
using MelteRo.Providing;
using Tests.PluginLoading;
using Xunit;

namespace Tests.AutoZoom
{
    public class AutoZoomPluginTests
    {
        private static readonly Guid AnalystId = new Guid("87206A47-7423-4060-B4EC-A9EFC518EA78");
        private static readonly Guid Channel = Guid.NewGuid();
        private static readonly DateTime T0 = new DateTime(2026, 1, 1, 12, 0, 0);

        private readonly List<Tuple<Guid, Rect>> _events = new List<Tuple<Guid, Rect>>();

        private AnalystFeeder Start(object settings)
        {
            var flow = new PluginEventFlow();
            flow.Raised += (channel, e, alarm) => _events.Add(Tuple.Create(channel, ((AutoZoomEvent)e).ZoomRect));
            var feeder = new AnalystFeeder(PluginFolder.Load(), flow.Raise);
            feeder.Start(new[] { new AnalystChannelSetting(Channel, AnalystId, settings) });
            return feeder;
        }

        [Fact]
        public void RegistersTheAnalystUnderItsDescriptor()
        {
            var plugin = PluginFolder.Load().Plugins[new Guid("7EA8AAAF-58EE-444B-BA89-F44FE458DE1A")];

            Assert.Equal("Auto zoom", plugin.Name);
            Assert.Equal(AnalystId, plugin.AnalystTypes.Single().GUID);
        }

        [Fact]
        public void ZoomsToTheObjectsThenResetsAfterOneAndAHalfSecondsWithout()
        {
            var feeder = Start(null);

            feeder.OnFrame(Channel, T0, new[] { new Rect(0.375, 0.375, 0.25, 0.125) });
            feeder.OnFrame(Guid.NewGuid(), T0, new[] { new Rect(0, 0, 0.5, 0.5) });
            feeder.OnFrame(Channel, T0.AddSeconds(1), new Rect[0]);
            feeder.OnFrame(Channel, T0.AddSeconds(2), new Rect[0]);
            feeder.OnFrame(Channel, T0.AddSeconds(3), new Rect[0]);
            feeder.OnFrame(Channel, T0.AddSeconds(4), new[] { new Rect(0.75, 0.75, 0.5, 0.5) });

            Assert.All(_events, e => Assert.Equal(Channel, e.Item1));
            Assert.Equal(new[] { new Rect(0.1875, 0.125, 0.625, 0.625), new Rect(0.1875, 0.125, 0.625, 0.625), new Rect(0, 0, 1, 1), new Rect(0.375, 0.375, 0.625, 0.625) },
                _events.Select(e => e.Item2));
            var output = new OutputData("frame");
            Assert.Same(output, feeder.PassThroughOutput(Channel, output));
        }

        [Fact]
        public void SessionSettingsLeaveOutObjectsOfDisallowedSize()
        {
            var settings = AutoZoomSettings.DefaultSettings();
            settings.MinObjectWidth = 0.3;
            var feeder = Start(settings);
            settings.MinObjectWidth = 0;

            feeder.OnFrame(Channel, T0, new[] { new Rect(0.125, 0.125, 0.25, 0.125) });
            Assert.Empty(_events);
            feeder.OnFrame(Channel, T0.AddSeconds(1), new[] { new Rect(0.125, 0.125, 0.25, 0.125), new Rect(0.5, 0.5, 0.375, 0.375) });
            Assert.Equal(new Rect(0.0625, 0.0625, 0.9375, 0.9375), _events.Single().Item2);
        }
    }
}
