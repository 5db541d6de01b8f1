using System;
using System.Linq;
using MaskDetection.Common;
using MaskDetection.Plugin;
using Tests.FaceDetector;
using Xunit;

namespace Tests.MaskDetection
{
    public class MaskDetectionTests
    {
        [Fact]
        public void LoadedPluginRegistersTheMaskEventsAndKeepsItsHostServices()
        {
            var registry = FaceDetectorTests.LoadPlugins("028_MaskDetection");

            Assert.Equal("MaskDetection.Common", registry.Plugins[new Guid("6BD43794-EB8D-4531-BDA2-1660793BD025")].Name);
            Assert.Equal(new[] { "MaskDetectionVisualizationEvent", "MaskDetectionAlertEvent", "ModuleNotInstalled", "NnEngineNotInitializedEvent", "MaskDetectionDebugTrajEvent", "FpsEvent" },
                registry.EventTypes.Select(t => t.Name));
            Assert.Equal("MaskDetection", MaskDetectionBootstrap.EventTree.Name);
            Assert.NotNull(MaskDetectionBootstrap.Host);
        }

        [Fact]
        public void ViolationAlarmKeepsItsRectAndDescribesItselfInTheLanguage()
        {
            var alarm = new MaskDetectionAlertEvent(new System.Windows.Rect(0.1, 0.2, 0.3, 0.4));

            Assert.Equal(0.3, alarm.Width, 6);
            Assert.Equal("Person without a mask", alarm.GetDescription(null).GetCombinedText());
        }

        [Fact]
        public void SettingsDefaultToMediumAndSensitivityMapsToThresholds()
        {
            var settings = MaskDetectionSettings.GetDefaultSettings();

            Assert.Equal(FaceDetectorSenstivity.Medium, settings.FaceDetectorSensitivity);
            Assert.Equal(0.8f, MaskDetectionSettings.FaceDetectorSensitivityValue(settings.FaceDetectorSensitivity));
            Assert.Equal(0.5f, MaskDetectionSettings.FaceDetectorSensitivityValue(FaceDetectorSenstivity.Maximum));
            Assert.Equal(0.65f, MaskDetectionSettings.FaceExtractorInternalSensitivityValue(FaceDetectorSenstivity.Maximum));
            Assert.Throws<ArgumentException>(() => MaskDetectionSettings.FaceExtractorInternalSensitivityValue((FaceDetectorSenstivity)9));
        }
    }
}
