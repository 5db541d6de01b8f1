using System;
using System.Linq;
using Gardalor.Analysis.VideoAnalysts;
using InteractiveSearch.Common;
using IpCamera;
using Tests.PeopleCounting;
using Xunit;

namespace Tests.InteractiveSearchHost
{
    [Collection("Licensing")]
    public class RunningServerIndexingTests
    {
        [Fact]
        public void ServersChannelPublishesItsMovingObjectsForTheSearch()
        {
            var analyst = new Guid("11EA4B56-559B-4AB7-B8A7-80EB116BF56D");
            // a person walks across the picture
            var video = Scene.Video(40, ("20x50", "-20+t*45", "35"));
            var settings = new InteractiveSearchChannelSettings(new System.Windows.Rect(0, 0, 0.02, 0.02), new System.Windows.Rect(0, 0, 0.8, 0.8), new GUISDK.ZoneBase(), true, DetectionClasses.Person | DetectionClasses.Vehicle);
            using (var camera = new StandInCamera(video, null, "admin", "secret") { FramesPerSecond = 10 })
            {
                var channel = Scene.Channel(camera, analyst, settings);
                channel.IsInteractiveSearchEnabled = true;
                // the plug-ins in Plugins, the PostgreSQL client library (Npgsql and what it needs) beside the server
                var plugins = Tests.NetworkServer.RunningServer.WithPlugins(new[] { "004_CrossCameraGrouping.dll", "039_InteractiveSearchHost.dll", "024_MotionDetection.dll", "MotionDetector.dll", "libMotionDetector.so" }, channel);
                Action<string> prepare = app =>
                {
                    plugins(app);
                    foreach (var library in new[] { "Npgsql.dll", "Microsoft.Bcl.HashCode.dll", "System.Threading.Channels.dll" })
                        System.IO.File.Copy(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, library), System.IO.Path.Combine(app, library), true);
                };
                using (var server = new Tests.NetworkServer.RunningServer(instance: 58, prepareApp: prepare))
                {
                    Assert.True(server.WaitForLog("Analyst " + analyst.ToString().ToLowerInvariant() + " started on channel " + channel.Name + ".", 60), server.Log);
                    // each new moving object of the channel goes to the server's event flow (and to the search store)
                    Assert.True(server.WaitForLog("Plug-in event MotionObjectEvent on channel " + channel.Id, 30), server.Log);
                    Assert.DoesNotContain("Failed to initialize postgre", server.Log);
                }
            }
        }
    }
}
