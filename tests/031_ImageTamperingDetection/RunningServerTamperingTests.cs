using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using IpCamera;
using Tests.CameraKit;
using Tests.NetworkServer;
using Xunit;

namespace Tests.Tampering
{
    /// <summary>
    /// The built server (-instance 53) with the tampering plug-ins (and 037's, the face-mask and the
    /// safety-gear plug-ins) in its Plugins folder and a channel of the stand-in camera running their
    /// analysts; the camera shows a still scene, then the scene blurred, dark, covered (a flat grey) and
    /// mirrored (the camera turned).
    /// </summary>
    [Collection("Licensing")]
    public class RunningServerTamperingTests
    {
        private const int SceneSeconds = 24, PhaseSeconds = 8, Fps = 5;

        private static void Ffmpeg(string arguments)
        {
            var start = new ProcessStartInfo("ffmpeg", "-hide_banner -loglevel error -y " + arguments) { UseShellExecute = false, RedirectStandardError = true };
            using (var process = Process.Start(start))
            {
                var errors = process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000) && process.ExitCode == 0, errors);
            }
        }

        // The phases as one H.264 stream at Fps pictures a second (the camera plays it in a loop).
        private static byte[] TamperedVideo()
        {
            var dir = Path.Combine(Path.GetTempPath(), "gardalor-tamper-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Ffmpeg($"-f lavfi -i testsrc=size=320x240 -frames:v 1 {dir}/scene.png");
            var phases = new[] { "null", "boxblur=6:2", "lutrgb=r=val*0.15:g=val*0.15:b=val*0.15", "drawbox=c=0x707070:t=fill", "hflip" };
            var inputs = string.Join(" ", phases.Select((p, i) => $"-loop 1 -t {(i == 0 ? SceneSeconds : PhaseSeconds)} -framerate {Fps} -i {dir}/scene.png"));
            var graph = string.Concat(phases.Select((p, i) => $"[{i}]{p},format=yuv420p[v{i}];")) + string.Concat(phases.Select((p, i) => $"[v{i}]")) + $"concat=n={phases.Length}[out]";
            Ffmpeg($"{inputs} -filter_complex \"{graph}\" -map [out] -c:v libx264 -g {Fps} -bf 0 -f h264 {dir}/tampered.h264");
            var video = File.ReadAllBytes(Path.Combine(dir, "tampered.h264"));
            Directory.Delete(dir, true);
            return video;
        }

        [Fact]
        public void ServerLoadsTheTamperingMaskAndSafetyGearPluginsAndTheTamperingAnalystAlertsOnTheTamperedChannel()
        {
            var detector = new Guid("37EA4B56-949B-4AB7-B8A7-80EB116BF56D");
            using (var camera = new StandInCamera(TamperedVideo(), null, "admin", "secret") { FramesPerSecond = Fps })
            {
                var channel = CameraKitHost.RtspChannel(camera);
                channel.IsMotionDetectorEnabled = true;
                channel.UseAnalysts = true;
                channel.AttachedAnalysts.Add(detector);
                // On the same channel: the face-mask detector (046) and the safety-gear analyst (007).
                var maskDetector = new Guid("2C3CA5DE-0BDA-41E5-AF97-8E226BA4E444");
                var hardHat = new Guid("AC4507D5-3F91-43B2-BD43-7832E7A984AD");
                channel.AttachedAnalysts.Add(maskDetector);
                channel.AttachedAnalysts.Add(hardHat);
                // 024 with its native detector stand-in: the server's motion detection gives the analyst its motion grid
                var plugins = new[] { "059_Tampering.dll", "031_ImageTamperingDetection.dll", "037_ShelfFullness.dll", "024_MotionDetection.dll", "MotionDetector.dll", "libMotionDetector.so",
                    "028_MaskDetection.dll", "046_FaceMaskDetection.dll", "038_HardHatDetection.dll", "007_AlertZoneRules.dll", "075_DetectionTrackingBaseAnalyst.dll", "065_NeuralInference.dll", "066_AnalysisBricks.dll" };
                using (var server = new RunningServer(instance: 53, prepareApp: RunningServer.WithPlugins(plugins, channel)))
                {
                    Assert.True(server.WaitForLog("Analyst " + detector.ToString().ToLowerInvariant() + " started on channel " + channel.Name + ".", 60), server.Log);
                    var started = DateTime.UtcNow;
                    // The scene, then each tampered phase once (the camera's first loop), and a few seconds more.
                    var end = started.AddSeconds(SceneSeconds + 4 * PhaseSeconds + 6);
                    while (DateTime.UtcNow < end)
                        Thread.Sleep(500);
                    var log = server.Log;
                    Assert.Contains("Plug-in registered: Camera tampering detection (2da2778d", log);
                    Assert.Contains("Plug-in registered: Camera tampering detection (9f59de23", log);
                    Assert.Contains("): 0 event types, 1 analysts", log);
                    // 037: its three event types (it sets its logger first: a plug-in failing there is not registered)
                    Assert.Contains("Plug-in registered: Shelf fullness (109292da-8b30-45b7-8a4e-a742d8999d5f, Contoso Vision Ltd.): 3 event types", log);
                    var alerts = Regex.Matches(log, "Plug-in event TamperingAlertEvent on channel " + channel.Id + @" \(alarm\)").Count;
                    var onScreen = Regex.Matches(log, "Plug-in event TamperingOnScreenEvent on channel " + channel.Id).Count;
                    Assert.True(alerts >= 3 && onScreen == alerts, log);
                    // 028 and 046: the mask events and the detector, which reports its missing module (no key for its
                    // encrypted models here) on the channel's pictures.
                    Assert.Contains("Plug-in registered: MaskDetection.Common (6bd43794", log);
                    Assert.Contains("Plug-in registered: MaskDetection.Server (b673fb04", log);
                    Assert.Contains("Plug-in event ModuleNotInstalled on channel " + channel.Id, log);
                    // 038 and 007: the safety-gear events and analyst, started on the channel.
                    Assert.Contains("Plug-in registered: HardHatDetection.Common (c06a8906", log);
                    Assert.Contains("Plug-in registered: HardHatDetection.Server (cc375333", log);
                    Assert.Contains("Analyst " + hardHat.ToString().ToLowerInvariant() + " started on channel " + channel.Name + ".", log);
                }
            }
        }
    }
}
