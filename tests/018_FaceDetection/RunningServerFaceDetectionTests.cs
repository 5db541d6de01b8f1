using System;
using System.Diagnostics;
using System.IO;
using FaceDetector.Common;
using Gardalor.Util;
using IpCamera;
using Tests.CameraKit;
using Tests.NetworkServer;
using Xunit;

namespace Tests.FaceDetection
{
    [Collection("Licensing")]
    public class RunningServerFaceDetectionTests
    {
        private static readonly Guid FaceDetectionChannel = new Guid("57EA4B56-559B-4AB7-B8A7-80EB116BF56D");

        /// <summary>
        /// A grey scene, 320x240, with a red square (the stand-in classifier's face marker) moving across it, as H.264.
        /// </summary>
        internal static byte[] MarkedScene()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".h264");
            var start = new ProcessStartInfo("ffmpeg", "-hide_banner -loglevel error -y -f lavfi -i color=c=gray:size=320x240:rate=10 -f lavfi -i color=c=red:size=48x48:rate=10 " +
                "-filter_complex \"[0][1]overlay=x='40+mod(t*60\\,200)':y=96\" -frames:v 40 -c:v libx264 -g 5 -bf 0 -pix_fmt yuv420p -f h264 " + file)
            { UseShellExecute = false, RedirectStandardError = true };
            using (var process = Process.Start(start))
            {
                var errors = process.StandardError.ReadToEnd();
                Assert.True(process.WaitForExit(60000) && process.ExitCode == 0, errors);
            }
            var data = File.ReadAllBytes(file);
            File.Delete(file);
            return data;
        }

        [Fact]
        public void ServerLoadsBothPluginsAndRunsTheFaceDetectorOnTheStandInCamerasChannel()
        {
            using (var camera = new StandInCamera(MarkedScene(), null, "admin", "secret"))
            {
                var channel = CameraKitHost.RtspChannel(camera);
                channel.IsMotionDetectorEnabled = true;
                channel.UseAnalysts = true;
                channel.AttachedAnalysts.Add(FaceDetectionChannel);
                channel.AnalystsSettings[FaceDetectionChannel] = SerializationHelper.Serialize(new FaceDetectorSettings(FdModes.Basic));
                var plugins = new[] { "018_FaceDetection.dll", "062_FaceDetector.dll", "066_AnalysisBricks.dll", "libBricks.Invokators64.so", "024_MotionDetection.dll", "MotionDetector.dll", "libMotionDetector.so" };
                using (var server = new RunningServer(instance: 55, prepareApp: RunningServer.WithPlugins(plugins, channel)))
                {
                    Assert.True(server.WaitForLog("Analyst " + FaceDetectionChannel.ToString().ToLowerInvariant() + " started on channel " + channel.Name + "."), server.Log);
                    Assert.Contains("Plug-in registered: Face detection (c485ab38-cd38-4791-b7d0-6b9a9cc50764, Northwind Systems)", server.Log);
                    Assert.Contains("Plug-in registered: Face detector (a8961185-c0d5-4c74-bcf3-0596e4f3daef, Example Vision, LLC)", server.Log);
                    // The server's motion detection (024 in Plugins) marks the moving square's cells; the detector finds the face in them.
                    Assert.True(server.WaitForLog("Plug-in event FaceDetectedEvent on channel " + channel.Id, 60), server.Log);
                    Assert.Contains("Plug-in event FacesDetectedResultsEvent on channel " + channel.Id, server.Log);
                }
            }
        }
    }
}
