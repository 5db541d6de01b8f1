using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CrowdCounter.Common;
using Gardalor.Util;
using IpCamera;
using Tests.CameraKit;
using Tests.NetworkServer;
using Xunit;

namespace Tests.CrowdCounter
{
    [Collection("Licensing")]
    public class RunningServerCrowdCounterTests
    {
        [Fact]
        public void ServerFromPluginsFolderCountsThePersonTheMotionDetectionMarksPerZone()
        {
            // A person (a noisy dark blob that sways) in the left half.
            var scene = SceneVideo.Make("color=c=0xb4b4b4:s=160x120:r=10:d=10[bg];color=c=0x303030:s=12x20:r=10:d=10,noise=alls=80:allf=t[a];"
                + "[bg][a]overlay=x='15+5*sin(2*PI*t)':y=50:shortest=1");
            var analyst = new Guid("65051ABD-6493-4078-A187-628A1E04FCEF");
            var settings = CrowdCounterSettings.DefaultSettings();
            settings.DetectionAreas = new List<DetectZoneDef>
            {
                new DetectZoneDef { Name = "Left", Zone = new Rect(0, 0, 0.5, 1), CntMax = 2 },
                new DetectZoneDef { Name = "Right", Zone = new Rect(0.5, 0, 0.5, 1), CntMax = 5 },
            };
            using (var camera = new StandInCamera(scene, null, "admin", "secret") { FramesPerSecond = 10 })
            {
                // Server motion detection (024's filter) marks the people on each picture for the counter.
                var channel = CameraKitHost.RtspChannel(camera);
                channel.IsMotionDetectorEnabled = true;
                channel.UseAnalysts = true;
                channel.AttachedAnalysts.Add(analyst);
                channel.AnalystsSettings[analyst] = SerializationHelper.Serialize(settings);
                var plugins = new[] { "063_CrowdCounterPlugin.dll", "025_CrowdCounterPlugins.dll", "024_MotionDetection.dll", "MotionDetector.dll", "libMotionDetector.so" };
                using (var server = new RunningServer(instance: 52, prepareApp: RunningServer.WithPlugins(plugins, channel)))
                {
                    // The server's frame processor (its motion detection) marks the person: counts every 3 s
                    // and the overlay reach the server's event flow. More people than a limit of 1 is out of
                    // its reach here: a zone without a shape gives one region (RunningServerCrowdAlertTests gives the zones shapes).
                    var count = "Plug-in event CrowdCountEvent on channel " + channel.Id;
                    Assert.True(server.WaitForLog(count, 90), server.Log);
                    Assert.True(server.WaitForLog("Plug-in event CrowdCountVisEvent on channel " + channel.Id, 10), server.Log);
                    Assert.Contains("Analyst " + analyst.ToString().ToLowerInvariant() + " started on channel " + channel.Name + ".", server.Log);
                    Assert.DoesNotContain("CrowdCountAlertEvent", server.Log);
                }
            }
        }
    }
}
