using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using CrowdCounter.Common;
using FaceDetector.Common;
using Gardalor.Config;
using Gardalor.Util;
using IpCamera;
using Tests.CameraKit;
using Tests.NetworkServer;
using Xunit;

namespace Tests.CrowdCounter
{
    [Collection("Licensing")]
    public class RunningServerCrowdAlertTests
    {
        private static readonly Guid CrowdCounter = new Guid("65051ABD-6493-4078-A187-628A1E04FCEF");
        private static readonly Guid FaceDetection = new Guid("57EA4B56-559B-4AB7-B8A7-80EB116BF56D");

        // A motion zone over the columns from..to (of 16 strips, 10 pixels each at 160 wide).
        private static MDZoneDef Strip(int from, int to) =>
            new MDZoneDef(Guid.NewGuid()) { MinObjWidth = 0.03f, MinObjHeight = 0.05f, Cells = new[] { Enumerable.Range(0, 16).Select(x => (byte)(x >= from && x <= to ? 1 : 0)).ToArray() } };

        private static SecChannel FaceChannel(StandInCamera camera, string name, bool legacy)
        {
            var channel = CameraKitHost.RtspChannel(camera, name);
            channel.IsMotionDetectorEnabled = true;
            channel.UseAnalysts = true;
            channel.AttachedAnalysts.Add(FaceDetection);
            channel.IsFaceDetectorEnabled = true;
            channel.IsLegacyFaceDetectorEnabled = legacy;
            channel.LegacyFaceDetectorMode = (int)FdModes.SimpleDetection;
            return channel;
        }

        [Fact]
        public void ShapedMotionZonesGiveTheCrowdCounterEachHeadAndItsAlertAndTheLegacyFaceSettingsReachTheDetector()
        {
            // Three swaying people in the left half, one in the right half.
            var people = string.Concat(new[] { 4, 29, 54, 114 }.Select((x, i) =>
                $"color=c=0x303030:s=10x20:r=10:d=10,noise=alls=80:allf=t[p{i}];[{(i == 0 ? "bg" : "s" + i)}][p{i}]overlay=x='{x}+3*sin(2*PI*t)':y=50:shortest=1{(i == 3 ? "" : "[s" + (i + 1) + "]")};"));
            var scene = SceneVideo.Make("color=c=0xb4b4b4:s=160x120:r=10:d=10[bg];" + people.TrimEnd(';'));
            var settings = CrowdCounterSettings.DefaultSettings();
            settings.DetectionAreas = new List<DetectZoneDef>
            {
                new DetectZoneDef { Name = "Left", Zone = new Rect(0, 0, 0.5, 1), CntMax = 2 },
                new DetectZoneDef { Name = "Right", Zone = new Rect(0.5, 0, 0.5, 1), CntMax = 2 },
            };
            // A red marker (the stand-in classifier's face) swaying slowly: its moving edges are thinner than three cells.
            var marker = SceneVideo.Make("color=c=gray:s=320x240:r=10:d=4[bg];color=c=red:s=48x48:r=10:d=4[m];[bg][m]overlay=x='136+20*sin(PI*t/2)':y=96:shortest=1");
            using (var crowdCamera = new StandInCamera(scene, null, "admin", "secret") { FramesPerSecond = 10 })
            using (var faceCamera = new StandInCamera(marker, null, "admin", "secret") { FramesPerSecond = 10 })
            using (var legacyCamera = new StandInCamera(marker, null, "admin", "secret") { FramesPerSecond = 10 })
            {
                // The motion zones' shapes (a strip round each person) give the counter one region per person.
                var crowd = CameraKitHost.RtspChannel(crowdCamera, "Crowd");
                crowd.IsMotionDetectorEnabled = true;
                crowd.Zones = new List<MDZoneDef> { Strip(0, 1), Strip(2, 4), Strip(5, 7), Strip(8, 15) };
                crowd.UseAnalysts = true;
                crowd.AttachedAnalysts.Add(CrowdCounter);
                crowd.AnalystsSettings[CrowdCounter] = SerializationHelper.Serialize(settings);
                // Neither face channel stores settings: the legacy one runs its legacy mode (the simple detection searches
                // only blocks of 3x3 moving cells: none here), the other the default mode (the moving region).
                var face = FaceChannel(faceCamera, "Faces", legacy: false);
                var legacy = FaceChannel(legacyCamera, "Legacy faces", legacy: true);
                var plugins = new[] { "063_CrowdCounterPlugin.dll", "025_CrowdCounterPlugins.dll", "018_FaceDetection.dll", "062_FaceDetector.dll", "066_AnalysisBricks.dll",
                    "libBricks.Invokators64.so", "024_MotionDetection.dll", "MotionDetector.dll", "libMotionDetector.so" };
                using (var server = new RunningServer(instance: 70, prepareApp: RunningServer.WithPlugins(plugins, crowd, face, legacy)))
                {
                    // Three people in the left zone (limit 2): the alarm; one in the right zone (limit 2) raises none.
                    Assert.True(server.WaitForLog("Plug-in event CrowdCountAlertEvent on channel " + crowd.Id + " (alarm)", 90), server.Log);
                    Assert.True(server.WaitForLog("Plug-in event FaceDetectedEvent on channel " + face.Id, 30), server.Log);
                    Thread.Sleep(3000);
                    Assert.Contains("Analyst " + FaceDetection.ToString().ToLowerInvariant() + " started on channel Legacy faces.", server.Log);
                    Assert.DoesNotContain("Plug-in event FaceDetectedEvent on channel " + legacy.Id, server.Log);
                }
            }
        }
    }
}
