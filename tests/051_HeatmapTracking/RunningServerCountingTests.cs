using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Analysis.TrackerNS;
using IpCamera;
using Tests.PeopleCounting;
using Xunit;

namespace Tests.PeopleCountingServer
{
    [Collection("Licensing")]
    public class RunningServerCountingTests
    {
        /// <summary>The in and out counts of the channel's counters updates, as the server's event flow logged them.</summary>
        private static List<int[]> Counts(Tests.NetworkServer.RunningServer server, Gardalor.Config.SecChannel channel) =>
            Scene.Events(server, channel).Where(e => e.StartsWith("CountersUpdatedEvent: "))
                .Select(e => e.Substring(22).Split(';').Select(p => int.Parse(p.Split('=')[1])).ToArray()).ToList();

        [Fact]
        public void ServersChannelsCountAPersonWalkingAcrossTheLineBothWaysByTrackerAndByOpticalFlow()
        {
            var module = new Guid("3FD6A594-8795-44F9-B1E1-8D53112E518C");
            // a 24x50 person walks left to right across the picture in 4 s, stays out of it for 1 s, walks back, stays out 1 s
            var video = Scene.Video(100, ("24x50", "if(lt(t,4),-24+t*46,if(lt(t,5),200,if(lt(t,9),170-(t-5)*46,200)))", "35"));
            var flow = ChannelSettings.GetDefaultSettings();
            flow.Alerts[0].PCMethod = PeopleCountingMethod.Mass;
            using (var trackerCamera = new StandInCamera(video, null, "admin", "secret") { FramesPerSecond = 10 })
            using (var flowCamera = new StandInCamera(video, null, "admin", "secret") { FramesPerSecond = 10 })
            {
                var tracked = Scene.Channel(trackerCamera, module, ChannelSettings.GetDefaultSettings());
                var counted = Scene.Channel(flowCamera, module, flow);
                counted.Name = "Flow camera";
                using (var server = Scene.Server(new[] { tracked, counted }, "049_PeopleCountingPlugin.dll", "051_HeatmapTracking.dll", "027_Tracking.dll",
                           "043_CydaTra.dll", "065_NeuralInference.dll", "066_AnalysisBricks.dll", "PeopleCountingBricks.dll"))
                {
                    Assert.True(server.WaitForLog("Plug-in registered: PeopleCounting.Server", 30), server.Log);
                    Assert.True(server.WaitForLog("Analyst " + module.ToString().ToLowerInvariant() + " started on channel " + tracked.Name + ".", 60), server.Log);
                    Assert.True(server.WaitForLog("Analyst " + module.ToString().ToLowerInvariant() + " started on channel " + counted.Name + ".", 10), server.Log);
                    // the counts since the period's start: the walk left to right counts in, the walk back out (the optical
                    // flow counts by the moving mass, the tracker by the tracks crossing the line)
                    foreach (var channel in new[] { tracked, counted })
                    {
                        var deadline = DateTime.UtcNow.AddSeconds(40);
                        List<int[]> counts;
                        while (!((counts = Counts(server, channel)).Any(c => c[0] > 0 && c[1] == 0) && counts.Any(c => c[1] > 0)) && DateTime.UtcNow < deadline)
                            System.Threading.Thread.Sleep(500);
                        Assert.True(counts.Any(c => c[0] > 0 && c[1] == 0) && counts.Any(c => c[1] > 0), channel.Name + ": " + string.Join(" ", counts.Select(c => c[0] + "/" + c[1])));
                    }
                    Assert.Contains(Scene.Events(server, tracked), e => e.StartsWith("TrackResolveEvent"));
                }
            }
        }
    }
}
