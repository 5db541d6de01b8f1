using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.RealTimeFrameProviding;
using MaskDetection.Common;
using Tests.FaceDetector;
using Xunit;

namespace Tests.FaceMaskDetection
{
    public class FaceMaskDetectionTests
    {
        [Fact]
        public void LoadedPluginRegistersItsDetectorWhichReportsTheMissingModule()
        {
            var registry = FaceDetectorTests.LoadPlugins("028_MaskDetection", "046_FaceMaskDetection");

            var plugin = registry.Plugins[new Guid("B673FB04-222F-4ED7-AE67-1CBDEBABB702")];
            Assert.Equal("MaskDetection.Server", plugin.Name);
            var detectorType = plugin.AnalystTypes.Single();
            Assert.Equal("FaceMaskDetection.MaskDetectionPlugin", detectorType.FullName);

            // As the server runs it (045's event-detector kind): a picture every 100 ms of the channel's time
            // reaches the detector every UpdateInterval (200 ms); no mask module is installed here, so each
            // one it gets is reported.
            var flow = new App.Client.PluginLoading.PluginEventFlow();
            var events = new List<RawEvent>();
            flow.Raised += (c, e, alarm) => { lock (events) events.Add(e); };
            var channel = Guid.NewGuid();
            using (var feeder = new App.Client.PluginLoading.AnalystFeeder(registry, flow.Raise))
            {
                feeder.Start(new[] { new App.Client.PluginLoading.AnalystChannelSetting(channel, detectorType.GUID, MaskDetectionSettings.GetDefaultSettings()) });
                var time = new DateTime(2026, 1, 1, 12, 0, 0);
                for (int i = 0; i < 10; i++, System.Threading.Thread.Sleep(10))
                    feeder.OnFrame(new App.Client.PluginLoading.ChannelAnalysisFrame(channel, time.AddMilliseconds(100 * i), new PluginContracts.ImageFrame(8, 8, 24, new byte[192]), null));
                System.Threading.Thread.Sleep(200);
            }
            Assert.Equal(5, events.Count);
            Assert.All(events, e => Assert.IsType<ModuleNotInstalled>(e));
        }
    }
}
