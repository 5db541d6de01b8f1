using System;
using System.Collections.Generic;
using System.Linq;
using AnalyseTools.Entities;
using App.Client.PluginLoading;
using PluginContracts;
using Gardalor.Analysis;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.RealTimeFrameProviding;
using InteractiveSearch.Common;
using Tests.CrossCameraGrouping;
using Tests.PluginLoading;
using Xunit;
using Rect = System.Windows.Rect;

namespace Tests.InteractiveSearchHost
{
    // 039's channel on the results of the detection and tracking module it names (8D265EBF: 075, whose kind in 045
    // publishes them in 029 AnalystModuleOutputs; see the 075 tests), fed by the server's feeder with the decoded picture.
    [Collection("InteractiveSearch")]
    public class DetectionModuleChainTests
    {
        private static readonly Guid Module = new Guid("8D265EBF-BE7A-4370-A131-4EDEB60E12C3");
        private static readonly Guid ChannelType = new Guid("11EA4B56-559B-4AB7-B8A7-80EB116BF56D");

        [Fact]
        public void ChannelIndexesTheDetectionModulesPersonsWithTheirAppearance()
        {
            var registry = PluginFolder.Load(null, "004_CrossCameraGrouping", "039_InteractiveSearchHost");
            var channel = Guid.NewGuid();
            var search = new InteractiveSearchChannelSettings(new Rect(0, 0, 0.02, 0.02), new Rect(0, 0, 0.8, 0.8), new GUISDK.ZoneBase(), true, DetectionClasses.Person | DetectionClasses.Vehicle);
            var events = new List<MotionObjectEvent>();
            var time = DateTime.UtcNow;
            CrossCameraGroupingTests.Start = time.AddSeconds(-1);
            List<FramePartLink> found;
            var picture = new ImageFrame(320, 240, 960, new byte[320 * 240 * 3]);
            using (var feeder = new AnalystFeeder(registry, (c, e, alarm) => events.Add((MotionObjectEvent)e)))
            {
                feeder.Start(new[] { new AnalystChannelSetting(channel, ChannelType, Gardalor.Util.SerializationHelper.Serialize(search)) });
                // before the module gives results: the frame's moving object, without class
                feeder.OnFrame(new ChannelAnalysisFrame(channel, time, picture, new[] { new Rect(0.1, 0.3, 0.05, 0.2) }));
                // the module's person (as its neural detector gives it: colours, appearance features)
                // (075 gives colours only with its skeleton network, which does not load here); red and blue
                // as a camera sees them (darker and duller than drawn ones), and a green one
                var person = new BoundingBox(0.5f, 0.4f, 0.05f, 0.2f, "person", 0.9f);
                var other = new BoundingBox(0.2f, 0.4f, 0.05f, 0.2f, "person", 0.9f);
                var colours = new Dictionary<BoundingBox, IReadOnlyList<ObjectColor>> { { person, new[] { new ObjectColor(0.63f, 0.07f, 0.07f), new ObjectColor(0.07f, 0.07f, 0.63f) } },
                    { other, new[] { new ObjectColor(0, 1, 0), new ObjectColor(0, 1, 0) } } };
                var features = new Dictionary<BoundingBox, float[]> { { person, CrossCameraGroupingTests.Embedding(3) }, { other, CrossCameraGroupingTests.Embedding(3) } };
                AnalystModuleOutputs.Publish(channel, Module, new global::DetectionTrackingBaseAnalyst.DetectionAndTrackingBaseData(new List<BoundingBox> { person, other }, null, colours, features,
                    null, null, null, null, null, 10, AnalystStatusCodes.Ok));
                feeder.OnFrame(new ChannelAnalysisFrame(channel, time.AddSeconds(1), picture, new[] { new Rect(0.1, 0.3, 0.05, 0.2) }));
                // while the module gives results, a frame without a new one is not analysed from its boxes
                feeder.OnFrame(new ChannelAnalysisFrame(channel, time.AddSeconds(2), picture, new[] { new Rect(0.7, 0.3, 0.05, 0.2) }));

                // the search by colour: the channel's colour pattern (the client's find command, as the server hands it to the
                // analyst), then 004's search request over the stored objects with it
                Assert.True(feeder.TrySendCommand(channel, ChannelType, new CommonTools.Indexing.FindObjectByColorCommand(PossibleClasses.Human,
                    new[] { System.Drawing.Color.Red, System.Drawing.Color.Blue }), out var answer));
                var byColour = CrossCameraGroupingTests.Search(channel);
                byColour.IndexatorParams.TypeOfObjects = new List<PossibleClasses> { PossibleClasses.Human };
                byColour.IndexatorParams.ObjectPatterns.Add(new IndexatorPattern { ChannelId = channel,
                    Index = ((IReadOnlyList<Gardalor.Analysis.IMotionObjectDescription>)answer).Single().Index.Serialize() });
                global::CrossCameraGrouping.ArchiveHelper.CurrentArchiveHelper = new CrossCameraGroupingTests.Archive(CrossCameraGroupingTests.Start, CrossCameraGroupingTests.Start.AddMinutes(5), channel);
                found = CrossCameraGroupingTests.Run("InteractiveSearchRequestProcessor", new InteractiveSearchRequest { SearchParams = byColour }).OfType<FramePartLink>().ToList();
            }
            AnalystModuleOutputs.Remove(channel, Module);

            Assert.Equal(new[] { -1, (int)PossibleClasses.Human, (int)PossibleClasses.Human }, events.Select(e => e.ObjType));
            var red = events.Single(e => Math.Abs(e.L - 0.5) < 1e-5);
            Assert.Equal(CrossCameraGroupingTests.Embedding(3), red.Embedding);
            // the red and blue person only
            Assert.Equal(new[] { red.Id }, found.Select(l => l.id));
        }
    }
}
