using System;
using System.Linq;
using IpCamera;
using Tests.DetectionTrackingBaseAnalyst;
using Tests.NetworkServer;
using Xunit;

namespace Tests.AlertZoneRules
{
    [Collection("Licensing")]
    public class RunningServerAlertZoneRulesTests
    {
        /// <summary>
        /// The built server (-instance 240) with 007 and 038 beside 075 and 052 in Plugins and a stand-in camera channel
        /// running the detection module, the tracker and the safety-gear analyst: the detector's model cannot be read
        /// here, so the module gives no result, and the safety-gear analyst reports its module missing on the channel's
        /// pictures.
        /// </summary>
        [Fact]
        public void SafetyGearAnalystOnTheServerReportsItsModuleMissingWhileTheModuleGivesNoResult()
        {
            var hardHat = new Guid("AC4507D5-3F91-43B2-BD43-7832E7A984AD");
            using (var camera = new StandInCamera(Tests.FaceDetection.RunningServerFaceDetectionTests.MarkedScene(), null, "admin", "secret"))
            {
                var channel = RunningServerDetectionTrackingTests.ModuleChannel(camera, hardHat);
                var plugins = RunningServerDetectionTrackingTests.Plugins.Concat(new[] { "007_AlertZoneRules.dll", "038_HardHatDetection.dll" }).ToArray();
                using (var server = new RunningServer(instance: 240, prepareApp: RunningServer.WithPlugins(plugins, channel)))
                {
                    Assert.True(server.WaitForLog("Plug-in event ModuleNotInstalledEvent on channel " + channel.Id, 60), server.Log);
                    Assert.Contains("Plug-in registered: HardHatDetection.Server (cc375333", server.Log);
                    Assert.Contains("Analyst " + hardHat.ToString().ToLowerInvariant() + " started on channel " + channel.Name + ".", server.Log);
                    Assert.Contains("Analyst DetectionAndTrackingAnalyst gives no result on channel " + channel.Id, server.Log);
                }
            }
        }
    }
}
