using System;
using System.Text.RegularExpressions;
using IpCamera;
using Tests.CameraKit;
using Tests.CrowdCounter;
using Tests.NetworkServer;
using Xunit;

namespace Tests.FireDetection
{
    [Collection("Licensing")]
    public class RunningServerFireDetectionTests
    {
        [Fact]
        public void ServerFromPluginsFolderAlarmsOnAFlickeringFireColouredRegionOfTheCamera()
        {
            // A flame-coloured block that flickers (lit every other frame) on a dark scene for 20 s, then none.
            var scene = SceneVideo.Make("color=c=0x101010:s=160x120:r=10:d=30[bg];color=c=0xff8c00:s=40x40:r=10:d=30[f];"
                + "[bg][f]overlay=x=60:y=40:enable='eq(mod(n,2),0)*lt(t,20)':shortest=1");
            var analyst = new Guid("E4E5F64B-1EEE-4E66-9A68-2FE6F287D9D7");
            using (var camera = new StandInCamera(scene, null, "admin", "secret") { FramesPerSecond = 10 })
            {
                // The channel's settings: the defaults (fire by colour), as the config stores them.
                var channel = CameraKitHost.RtspChannel(camera);
                channel.IsMotionDetectorEnabled = true;
                channel.UseAnalysts = true;
                channel.AttachedAnalysts.Add(analyst);
                channel.AnalystsSettings[analyst] = Gardalor.Util.SerializationHelper.Serialize(global::SmokeFireDetectorLogic.SmokeFireDetectorSettings.GetDefaultSettings());
                var plugins = new[] { "012_SmokeFireDetectorLogic.dll", "069_FireDetection.dll", "FireNetwork.dll", "065_NeuralInference.dll", "066_AnalysisBricks.dll", "JetBrains.Annotations.dll", "024_MotionDetection.dll", "MotionDetector.dll", "libMotionDetector.so" };
                using (var server = new RunningServer(instance: 52, prepareApp: RunningServer.WithPlugins(plugins, channel)))
                {
                    var alarm = "Plug-in event FireAlarmEvent on channel " + channel.Id + " (alarm)";
                    Assert.True(server.WaitForLog(alarm, 90), server.Log);
                    Assert.Contains("Plug-in registered: SmokeFireDetector.Common", server.Log);
                    Assert.Contains("Plug-in event SmokeFireVisualisationEvent on channel " + channel.Id, server.Log);
                    // One alarm per fire: the fire goes on flickering for the rest of its 20 s without another.
                    System.Threading.Thread.Sleep(5000);
                    Assert.Equal(1, Regex.Matches(server.Log, Regex.Escape(alarm)).Count);
                }
            }
        }
    }
}
