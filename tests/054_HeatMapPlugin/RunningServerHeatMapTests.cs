using System;
using System.Linq;
using HeatMaps.Logic;
using IpCamera;
using Tests.PeopleCounting;
using Xunit;

namespace Tests.HeatMaps
{
    [Collection("Licensing")]
    public class RunningServerHeatMapTests
    {
        [Fact]
        public void ServersChannelGivesItsMovingObjectsToTheHeatMapWorker()
        {
            var worker = new Guid("EDF48EE0-78B0-45C0-93A0-98E739996124");
            // motion in the left part of the picture only
            var video = Scene.Video(40, ("20x50", "5+abs(mod(t*30,80)-40)", "35"));
            using (var camera = new StandInCamera(video, null, "admin", "secret") { FramesPerSecond = 10 })
            {
                var channel = Scene.Channel(camera, worker, new HeatMapChannelSpecificSettings { DecayTime = HeatMapDecayTime.Ten });
                using (var server = Scene.Server(new[] { channel }, "030_HeatMapCaching.dll", "054_HeatMapPlugin.dll"))
                {
                    Assert.True(server.WaitForLog("Plug-in registered: HeatMaps.Server", 30), server.Log);
                    Assert.True(server.WaitForLog("Analyst " + worker.ToString().ToLowerInvariant() + " started on channel " + channel.Name + ".", 60), server.Log);
                    Assert.True(server.WaitForLog("Motion detection on channel " + channel.Name + " (" + channel.Id + "): first objects", 30), server.Log);
                    System.Threading.Thread.Sleep(3000);
                    // the worker takes the frames without fault (its activity goes to the archive every 5 minutes, the
                    // on-screen map on a client's show command)
                    Assert.DoesNotContain("[HeatMap]", server.Log);
                    Assert.DoesNotContain("failed on a frame of channel " + channel.Id, server.Log);
                }
            }
        }
    }
}
