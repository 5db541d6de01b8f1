using System;
using System.Collections.Generic;
using System.Linq;
using AnalyseTools.Entities;
using App.Client.PluginLoading;
using G4EFVDJVMq4VsLsUOiIq;
using Gardalor.Analysis;
using Gardalor.Analysis.VideoAnalysts;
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
            var picture = new ImageFrame(320, 240, 960, new byte[320 * 240 * 3]);
            using (var feeder = new AnalystFeeder(registry, (c, e, alarm) => events.Add((MotionObjectEvent)e)))
            {
                feeder.Start(new[] { new AnalystChannelSetting(channel, ChannelType, Gardalor.Util.SerializationHelper.Serialize(search)) });
                // before the module gives results: the frame's moving object, without class
                feeder.OnFrame(new ChannelAnalysisFrame(channel, time, picture, new[] { new Rect(0.1, 0.3, 0.05, 0.2) }));
                // the module's person (as its neural detector gives it: colours, appearance features)
                var person = new BoundingBox(0.5f, 0.4f, 0.05f, 0.2f, "person", 0.9f);
                var colours = new Dictionary<BoundingBox, IReadOnlyList<ObjectColor>> { { person, new[] { new ObjectColor(1, 0, 0), new ObjectColor(0, 0, 1) } } };
                var features = new Dictionary<BoundingBox, float[]> { { person, CrossCameraGroupingTests.Embedding(3) } };
                AnalystModuleOutputs.Publish(channel, Module, new global::DetectionTrackingBaseAnalyst.DetectionAndTrackingBaseData(new List<BoundingBox> { person }, null, colours, features,
                    null, null, null, null, null, 10, AnalystStatusCodes.Ok));
                feeder.OnFrame(new ChannelAnalysisFrame(channel, time.AddSeconds(1), picture, new[] { new Rect(0.1, 0.3, 0.05, 0.2) }));
                // while the module gives results, a frame without a new one is not analysed from its boxes
                feeder.OnFrame(new ChannelAnalysisFrame(channel, time.AddSeconds(2), picture, new[] { new Rect(0.7, 0.3, 0.05, 0.2) }));
            }
            AnalystModuleOutputs.Remove(channel, Module);

            Assert.Equal(new[] { -1, (int)PossibleClasses.Human }, events.Select(e => e.ObjType));
            Assert.Equal(0.5, events[1].L, 5);
            Assert.Equal(CrossCameraGroupingTests.Embedding(3), events[1].Embedding);
        }
    }
}
