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

            // No mask module is installed here, so the detector reports it on every frame.
            var detector = (FrameProcessing.EventDetectorBase)Activator.CreateInstance(detectorType, true);
            var events = new List<RawEvent>();
            detector.OnEventReady = (e, alarm) => events.Add(e);
            detector.Configure(Guid.NewGuid(), null, new FrameProcessing.DetectorConfiguration());
            detector.ProcessFrame(new global::Gardalor.Common.FrameData(8, 8, DateTime.UtcNow), null, null);
            Assert.IsType<ModuleNotInstalled>(events.Single());
        }
    }
}
