using System;
using System.Text.RegularExpressions;
using AbandonedObject.Common;
using IpCamera;
using Tests.CameraKit;
using Tests.CrowdCounter;
using Tests.NetworkServer;
using Xunit;

namespace Tests.AbandonedObjectDetection
{
    [Collection("Licensing")]
    public class RunningServerAbandonedObjectTests
    {
        [Fact]
        public void ServerFromPluginsFolderAlertsOnceForAnObjectLeftPastTheAlarmTime()
        {
            // A flat grey scene; a gridded box is put down at 40 s and taken away at 65 s (80 s, looped). With alarm time
            // 5 s the detector keeps a frame every 0.5 s or more (as fast as the analyst gets through them) and alerts when
            // the box is in more than 70 % of its 10 newest frames and in none of the 28 before: its history of 38 frames
            // must be full before the box comes (40 s: up to 1 s a frame), and the box must stay for 9 more frames (25 s: up
            // to 2.5 s a frame, a busy machine's pace once the history is searched); then it gives one alert.
            var scene = SceneVideo.Make("color=c=0x646464:s=160x120:r=10:d=80[bg];color=c=white:s=20x20:r=10:d=80,drawgrid=w=4:h=4:t=2:c=black[o];"
                + "[bg][o]overlay=x=70:y=50:enable='between(t,40,65)':shortest=1");
            var analyst = new Guid("EDF48EE0-55B0-75C0-93A0-98E739AA6124");
            // Alarm time 5 s, fast mode; stored as the config keeps the channel's analyst settings.
            var settings = AbandonedObjectSettings.DefaultSettings();
            settings.AlarmTimeSec = 5;
            settings.PerfMode = PerfMode.HighPerformance;
            using (var camera = new StandInCamera(scene, null, "admin", "secret") { FramesPerSecond = 10 })
            {
                var channel = CameraKitHost.RtspChannel(camera);
                channel.IsMotionDetectorEnabled = true;
                channel.UseAnalysts = true;
                channel.AttachedAnalysts.Add(analyst);
                channel.AnalystsSettings[analyst] = Gardalor.Util.SerializationHelper.Serialize(settings);
                var plugins = new[] { "AbandonedObject.Common.dll", "074_AbandonedObjectDetection.dll", "066_AnalysisBricks.dll", "024_MotionDetection.dll", "MotionDetector.dll", "libMotionDetector.so" };
                using (var server = new RunningServer(instance: 52, prepareApp: RunningServer.WithPlugins(plugins, channel)))
                {
                    var alert = "Plug-in event AbandonedObjectAlertEvent on channel " + channel.Id + " (alarm)";
                    Assert.True(server.WaitForLog(alert, 150), server.Log);
                    Assert.Contains("Plug-in registered: AbandonedObject.Server", server.Log);
                    // The object stays, then goes: no other alert.
                    System.Threading.Thread.Sleep(12000);
                    Assert.Equal(1, Regex.Matches(server.Log, Regex.Escape(alert)).Count);
                }
            }
        }
    }
}
