using System;
using System.Collections.Generic;
using System.Linq;
using ActivityMonitoring.Common;
using IpCamera;
using Tests.PeopleCounting;
using Xunit;

namespace Tests.ActivityMonitorAnalyst
{
    [Collection("Licensing")]
    public class RunningServerActivityTests
    {
        // A zone of the left or the right half of a 20x10 grid.
        private static MonitoringZone Half(string name, bool left)
        {
            var map = new byte[10, 20];
            for (var y = 0; y < 10; y++)
                for (var x = left ? 0 : 10; x < (left ? 10 : 20); x++)
                    map[y, x] = 1;
            return new MonitoringZone(map, name, TimeSpan.FromSeconds(3));
        }

        [Fact]
        public void ServersChannelShowsTheZonesStatesAndRaisesActiveForTheMovingZoneInactiveForTheStillOne()
        {
            var analyst = new Guid("C1E048A3-362B-4902-B588-51EA50A4B497");
            // someone moves to and fro in the left half of the picture; nothing moves in the right half
            var video = Scene.Video(40, ("16x40", "5+abs(mod(t*30,110)-55)", "40"));
            var settings = ActivityMonitoringSettings.DefaultSettings();
            var till = Half("Till", true);
            var shelf = Half("Shelf", false);
            settings.MonitoringZones = new List<MonitoringZone> { till, shelf };
            using (var camera = new StandInCamera(video, null, "admin", "secret") { FramesPerSecond = 10 })
            {
                var channel = Scene.Channel(camera, analyst, settings);
                using (var server = Scene.Server(new[] { channel }, "ActivityMonitoring.Common.dll", "048_MacroscopActivityMonitoring.dll"))
                {
                    Assert.True(server.WaitForLog("Analyst " + analyst.ToString().ToLowerInvariant() + " started on channel " + channel.Name + ".", 60), server.Log);
                    var deadline = DateTime.UtcNow.AddSeconds(40);
                    List<string> events;
                    while ((events = Scene.Events(server, channel).Select(e => e.Split(':', ' ')[0]).ToList()).Count(e => e == "ActivityMonitoringVisualisatorEvent") < 4 && DateTime.UtcNow < deadline)
                        System.Threading.Thread.Sleep(500);
                    // the zones' states for the screen every ~2 s (two zones each time), the report events once a minute
                    // (the first frame), the moving zone active, the still one inactive (an alarm)
                    Assert.True(events.Count(e => e == "ActivityMonitoringVisualisatorEvent") >= 4, server.Log);
                    Assert.Equal(2, events.Count(e => e == "ActivityMonitoringReportEvent"));
                    Assert.Contains("ActivityMonitoringActiveEvent", events);
                    Assert.True(server.Log.Contains("Plug-in event ActivityMonitoringInactiveEvent on channel " + channel.Id + " (alarm)"), server.Log);
                }
            }
        }
    }
}
