using System;
using System.Linq;
using IpCamera;
using QueueCounter.Common;
using Tests.PeopleCounting;
using Xunit;

namespace Tests.QueueDetection
{
    [Collection("Licensing")]
    public class RunningServerQueueTests
    {
        [Fact]
        public void ServersQueueChannelStartsItsCounterAndReportsThePeopleDetectorMissing()
        {
            var analyst = new Guid("35FC4843-AE5F-4954-8C38-B899224ED576");
            // two people stand in the middle of the picture (the default zone), a third walks up to them
            var video = Scene.Video(40, ("20x50", "50", "35"), ("20x50", "75", "35"), ("20x50", "160-t*20", "35"));
            using (var camera = new StandInCamera(video, null, "admin", "secret") { FramesPerSecond = 10 })
            {
                var channel = Scene.Channel(camera, analyst, ChannelSpecificSettings.GetDefaultSettings());
                using (var server = Scene.Server(new[] { channel }, "005_QueueCounter.dll", "064_QueueDetection.dll", "065_NeuralInference.dll", "066_AnalysisBricks.dll"))
                {
                    Assert.True(server.WaitForLog("Plug-in registered: Queue REST API plugin", 30), server.Log);
                    Assert.True(server.WaitForLog("Analyst " + analyst.ToString().ToLowerInvariant() + " started on channel " + channel.Name + ".", 60), server.Log);
                    // no people detector model is installed on this machine: the counter tells the server's event flow so
                    Assert.True(server.WaitForLog("Plug-in event ModuleNotInstalledEvent on channel " + channel.Id, 30), server.Log);
                }
            }
        }
    }
}
