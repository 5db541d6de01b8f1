extern alias rp055;
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using InteractiveSearch.Common;
using IpCamera;
using Tests.CrossCameraGrouping;
using Tests.PeopleCounting;
using Xunit;

namespace Tests.InteractiveSearchHost
{
    [Collection("Licensing")]
    public class RunningServerIndexingTests
    {
        private const string Users = "<Users><User><Name>op</Name><Group><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name><CanConfigure>true</CanConfigure></Group><PassHash>pw</PassHash></User></Users>";
        private const string Groups = "<UserGroups><UserGroup><Id>11111111-0000-0000-0000-000000000001</Id><Name>Admins</Name><CanConfigure>true</CanConfigure></UserGroup></UserGroups>";

        /// <summary>
        /// The server (-instance 168) with 004 and 039 in its Plugins folder: 039's channel on a stand-in camera
        /// publishes and stores the walking person; 004's search processors and the channel's find commands are
        /// registered (a keyless server refuses them: licence error); behind that check the search finds what the server stored.
        /// </summary>
        [Fact]
        public void ServersChannelPublishesItsMovingObjectsForTheSearch()
        {
            var analyst = new Guid("11EA4B56-559B-4AB7-B8A7-80EB116BF56D");
            // a person walks across the picture
            var video = Scene.Video(40, ("20x50", "-20+t*45", "35"));
            var settings = new InteractiveSearchChannelSettings(new System.Windows.Rect(0, 0, 0.02, 0.02), new System.Windows.Rect(0, 0, 0.8, 0.8), new GUISDK.ZoneBase(), true, DetectionClasses.Person | DetectionClasses.Vehicle);
            var from = DateTime.UtcNow.AddSeconds(-5);
            using (var camera = new StandInCamera(video, null, "admin", "secret") { FramesPerSecond = 10 })
            {
                var channel = Scene.Channel(camera, analyst, settings);
                channel.IsInteractiveSearchEnabled = true;
                // the plug-ins in Plugins (the PostgreSQL client library lies beside the server)
                var plugins = Tests.NetworkServer.RunningServer.WithPlugins(new[] { "004_CrossCameraGrouping.dll", "039_InteractiveSearchHost.dll", "024_MotionDetection.dll", "MotionDetector.dll", "libMotionDetector.so" }, channel);
                using (var server = new Tests.NetworkServer.RunningServer(config => config.Replace("<Users />", Users).Replace("<UserGroups />", Groups), 168, plugins))
                {
                    Assert.True(server.WaitForLog("Analyst " + analyst.ToString().ToLowerInvariant() + " started on channel " + channel.Name + ".", 60), server.Log);
                    // each new moving object of the channel goes to the server's event flow (and to the search store)
                    Assert.True(server.WaitForLog("Plug-in event MotionObjectEvent on channel " + channel.Id, 30), server.Log);
                    Assert.DoesNotContain("Failed to initialize postgre", server.Log);

                    var op = new Gardalor.AuthInfo { UserName = "op", Password = "pw" };
                    Func<InteractiveSearchParams> search = () => new InteractiveSearchParams
                    {
                        place = new System.Windows.Rect(0, 0, 1, 1), objectsNum = 50, fromTime = from, toTime = from.AddMinutes(5),
                        ChannelParams = new List<InteractiveSearchChannelParams> { new InteractiveSearchChannelParams { Channel = channel.Id, FromTime = from, ToTime = from.AddMinutes(5) } },
                        IndexatorParams = new InteractiveSearchIndexatorParams()
                    };
                    Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(new InteractiveSearchRequest { AuthInfo = op, SearchParams = search() }))).Message);
                    Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(new Gardalor.Analysis.CrossCameraTracking.CrossCameraTrackingProcessStepRequest { AuthInfo = op, SearchParams = search() }))).Message);
                    // the channel's find-by-colour command (055's plug-in command request) reaches the same check
                    var colour = new rp055::ServerCore.ExecutePluginCommandRequest { AuthInfo = op, Command = new rp055::Gardalor.PluginCommand { PluginId = analyst, ChannelIds = new List<Guid> { channel.Id },
                        ObjectBytes = Gardalor.Util.SerializationHelper.Serialize(new CommonTools.Indexing.FindObjectByColorCommand(Gardalor.Analysis.PossibleClasses.Human, new[] { System.Drawing.Color.Red })) } };
                    Assert.Equal("License error", ((Exception)Assert.Single(server.Ask(colour))).Message);

                    // the search processor, run behind the licence check, finds the server's objects in the database (stored just after they are published)
                    global::CrossCameraGrouping.ArchiveHelper.CurrentArchiveHelper = new CrossCameraGroupingTests.Archive(from, from.AddMinutes(5), channel.Id);
                    var found = new List<object>();
                    for (var i = 0; i < 20 && !found.OfType<FramePartLink>().Any(); i++, System.Threading.Thread.Sleep(500))
                        found = CrossCameraGroupingTests.Run("InteractiveSearchRequestProcessor", new InteractiveSearchRequest { SearchParams = search() });
                    Assert.NotEmpty(found.OfType<FramePartLink>());
                    Assert.All(found.OfType<FramePartLink>(), l => Assert.Equal(channel.Id, l.srcid));
                }
            }
        }
    }
}
