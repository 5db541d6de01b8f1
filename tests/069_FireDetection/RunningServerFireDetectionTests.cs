using System;
using System.IO;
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
            // For the neural logic a larger flame-coloured block (it covers whole tiles of the network's input) for 20 s.
            var large = SceneVideo.Make("color=c=0x101010:s=160x120:r=10:d=30[bg];color=c=0xff8c00:s=96x72:r=10:d=30[f];"
                + "[bg][f]overlay=x=32:y=24:enable='lt(t,20)':shortest=1");
            var analyst = new Guid("E4E5F64B-1EEE-4E66-9A68-2FE6F287D9D7");
            // The networks folder the neural engine looks for beside the framework library (found on PATH), with the fire module's.
            var networks = Path.Combine(Path.GetTempPath(), "gardalor-fire-nn-" + Guid.NewGuid().ToString("N"), "NeuralNetworks");
            Directory.CreateDirectory(Path.Combine(networks, "FireSmoke36"));
            File.WriteAllBytes(Path.Combine(networks, "libtensorflow.so"), new byte[0]);
            var onPath = ":" + networks;
            using (var camera = new StandInCamera(scene, null, "admin", "secret") { FramesPerSecond = 10 })
            using (var fireCamera = new StandInCamera(large, null, "admin", "secret") { FramesPerSecond = 10 })
            {
                // The channels' settings as the config stores them: the defaults (fire by colour), and fire by the network.
                var channel = CameraKitHost.RtspChannel(camera);
                channel.IsMotionDetectorEnabled = true;
                channel.UseAnalysts = true;
                channel.AttachedAnalysts.Add(analyst);
                channel.AnalystsSettings[analyst] = Gardalor.Util.SerializationHelper.Serialize(global::SmokeFireDetectorLogic.SmokeFireDetectorSettings.GetDefaultSettings());
                var neural = CameraKitHost.RtspChannel(fireCamera);
                neural.UseAnalysts = true;
                neural.AttachedAnalysts.Add(analyst);
                var settings = global::SmokeFireDetectorLogic.SmokeFireDetectorSettings.GetDefaultSettings();
                settings.FireLogicType = global::SmokeFireDetectorLogic.FireLogicType.FireLogicKonst;
                neural.AnalystsSettings[analyst] = Gardalor.Util.SerializationHelper.Serialize(settings);
                var plugins = new[] { "012_SmokeFireDetectorLogic.dll", "069_FireDetection.dll", "FireNetwork.dll", "065_NeuralInference.dll", "066_AnalysisBricks.dll", "JetBrains.Annotations.dll", "024_MotionDetection.dll", "MotionDetector.dll", "libMotionDetector.so" };
                var withPlugins = RunningServer.WithPlugins(plugins, channel, neural);
                string app = null;
                RunningServer server;
                try
                {
                    // (last on the PATH the server inherits, taken off again once it runs: the test process keeps its own)
                    Environment.SetEnvironmentVariable("PATH", Environment.GetEnvironmentVariable("PATH") + onPath);
                    // The FIREDEBUG file in the server's working folder turns the debug mode on.
                    server = new RunningServer(instance: 81, prepareApp: a => { withPlugins(a); File.WriteAllText(Path.Combine(a, "FIREDEBUG"), ""); app = a; });
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", Environment.GetEnvironmentVariable("PATH").Replace(onPath, ""));
                }
                using (server)
                {
                    var alarm = "Plug-in event FireAlarmEvent on channel " + channel.Id + " (alarm)";
                    Assert.True(server.WaitForLog(alarm, 90), server.Log);
                    Assert.Contains("Plug-in registered: SmokeFireDetector.Common", server.Log);
                    Assert.Contains("Plug-in event SmokeFireVisualisationEvent on channel " + channel.Id, server.Log);
                    // The network's channel: its alarm, overlay and (debug mode) the debug event.
                    Assert.True(server.WaitForLog("Plug-in event FireAlarmEvent on channel " + neural.Id + " (alarm)", 60), server.Log);
                    Assert.Contains("Plug-in event SmokeFireVisualisationEvent on channel " + neural.Id, server.Log);
                    Assert.True(server.WaitForLog("Plug-in event FireDebugEvent on channel " + neural.Id, 30), server.Log);
                    Assert.DoesNotContain("ModuleNotInstalledEvent", server.Log);
                    // Debug mode of the colour logic: its colour maps dumped under the working folder.
                    Assert.NotEmpty(Directory.GetFiles(Path.Combine(app, "ColoredPixels"), "*.bmp"));
                    // One alarm per fire: the fire goes on flickering for the rest of its 20 s without another.
                    System.Threading.Thread.Sleep(5000);
                    Assert.Equal(1, Regex.Matches(server.Log, Regex.Escape(alarm)).Count);
                }
                Directory.Delete(Path.GetDirectoryName(networks), true);
            }
        }
    }
}
