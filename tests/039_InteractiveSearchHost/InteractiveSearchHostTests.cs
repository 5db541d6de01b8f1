using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Analysis.Bricks;
using AnalysisTypes;
using App.Client.PluginLoading;
using CommonTools.Indexing;
using Gardalor.Analysis;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.Config;
using Gardalor.PluginHosting;
using Gardalor.RealTimeFrameProviding;
using ChannelAnalysts;
using InteractiveSearch.Common;
using InteractiveSearch.Common.Events;
using InteractiveSearch.Common.Events.StatusEvents;
using InteractiveSearch.Common.Indexes;
using MelteRo.Providing;
using SerializationMarkers;
using Tests.CrossCameraGrouping;
using Tests.PluginLoading;
using Xunit;
using Rect = System.Windows.Rect;
using FrameBuffer = ChannelAnalysts.FrameBuffer;

namespace Tests.InteractiveSearchHost
{
    /// <summary>
    /// 039's channel loaded through the server's plug-in loader (with 004, whose store it writes to in
    /// the PostgreSQL of .ci/run) and run as the server runs analysts.
    /// </summary>
    [Collection("InteractiveSearch")]
    public class InteractiveSearchHostTests
    {
        private static readonly Guid ChannelType = new Guid("11EA4B56-559B-4AB7-B8A7-80EB116BF56D");

        /// <summary>The channel's analytics options; detection and features are not asked for by these jobs.</summary>
        private class Analytics : AnalyticsSource
        {
            public override InteractiveSearch.Common.DetectionAndTrackingOptions GetDetectionAndTrackingOptions() => InteractiveSearch.Common.DetectionAndTrackingOptions.PeopleEnabled;
            public override CommonTools.DetectionAndTracking.DetectionAndTrackingOptions GetTrackingOptions() => CommonTools.DetectionAndTracking.DetectionAndTrackingOptions.TrackingMotionObjects;
            public override IEnumerable<DetectionItem> Detect(FrameBuffer frame) => throw new NotSupportedException();
            public override float[] GetPersonFeatures(FrameBuffer crop) => throw new NotSupportedException();
            public override float[] GetVehicleFeatures(FrameBuffer crop) => throw new NotSupportedException();
            public override IEnumerable<ObjectColor> GetPersonColors(FrameBuffer crop) => throw new NotSupportedException();
            public override Tuple<ObjectColor, VehicleCategories> GetVehicleColorAndCategory(FrameBuffer crop, VehicleCategories category) => throw new NotSupportedException();
        }

        /// <summary>
        /// The channel's analytics over the vision-library bricks (066, native stand-in stubs/BricksInvokators):
        /// persons are what its HOG+SVM block finds (the stand-in: red-marked regions), their colours and
        /// features what its k-means colour block gives for the upper and lower body.
        /// </summary>
        private class BricksAnalytics : Analytics
        {
            public override IEnumerable<DetectionItem> Detect(FrameBuffer frame)
            {
                using (var classifier = new CVHogSvmHumanClassifier())
                using (var image = new SafeImage(frame.GetData(), frame.GetWidth(), frame.GetHeight(), frame.GetStride()))
                using (var data = new SafeClassificationData(image, new RelRect[0]))
                {
                    classifier.Initialize(new ClassificationOptions { MinHeightRel = 0, MaxHeightRel = 1 });
                    var result = (SafeClassificationResult)classifier.Process(data);
                    var found = Enumerable.Range(0, result.ResponsesCount).Select(i => result[i].Rect)
                        .Select(r => new DetectionItem(new Rect(r.Pos.X, r.Pos.Y, r.Size.Width, r.Size.Height), 0, "person")).ToList();
                    classifier.DisposeResult(result);
                    return found;
                }
            }

            public override IEnumerable<ObjectColor> GetPersonColors(FrameBuffer crop)
            {
                using (var extractor = new CVKMeanColorExtractor())
                using (var image = new SafeImage(crop.GetData(), crop.GetWidth(), crop.GetHeight(), crop.GetStride()))
                using (var points = new SafePointArray(new[] { new RelPoint { X = 0.5f, Y = 0.25f }, new RelPoint { X = 0.5f, Y = 0.75f } }))
                using (var data = new SafeKMeanData(image, points))
                {
                    extractor.Initialize(default(KMeanOptions));
                    var result = (SafeKMeanResult)extractor.Process(data);
                    var colours = Enumerable.Range(0, Math.Min(2, result.ColorCount)).Select(i => new ObjectColor(result[i].R, result[i].G, result[i].B)).ToList();
                    extractor.DisposeResult(result);
                    return colours;
                }
            }

            public override float[] GetPersonFeatures(FrameBuffer crop) => GetPersonColors(crop).SelectMany(c => new[] { c.R, c.G, c.B }).ToArray();
        }

        /// <summary>A 160x120 grey picture with a red-marked person 20x60 at (20, 30), BGR.</summary>
        private static byte[] MarkedPicture()
        {
            var data = new byte[160 * 120 * 3];
            for (int y = 0; y < 120; y++)
                for (int x = 0; x < 160; x++)
                {
                    bool person = x >= 20 && x < 40 && y >= 30 && y < 90;
                    int o = (y * 160 + x) * 3;
                    data[o] = person ? (byte)0 : (byte)128;
                    data[o + 1] = person ? (byte)0 : (byte)128;
                    data[o + 2] = person ? (byte)255 : (byte)128;
                }
            return data;
        }

        private static ChannelSetup Setup(Guid channel, ServerRole role) => new ChannelSetup
        {
            Request = new ChannelRequest(new ChannelConfiguration(new[] { new SecChannel { Id = channel, IsInteractiveSearchEnabled = true, IsIndexatorEnabled = true } },
                new ArchiveConfig.ArchivePostgreSqlConfig { Ip = "127.0.0.1", Port = 5432, User = "postgres", Password = Environment.GetEnvironmentVariable("GARDALOR_PG_PASSWORD") }), null),
            Context = new ChannelContext
            {
                Role = role,
                Analytics = { ObjectClasses = DetectionClasses.Person | DetectionClasses.Vehicle },
                ChannelConfiguration = { Value = new InteractiveSearchChannelSettings(new System.Windows.Rect(0, 0, 0.02, 0.02), new System.Windows.Rect(0, 0, 0.8, 0.8), new GUISDK.ZoneBase(), true, DetectionClasses.Person | DetectionClasses.Vehicle) }
            },
            Search = new Analytics()
        };

        private static PluginRegistry Load() => PluginFolder.Load(null, "004_CrossCameraGrouping", "039_InteractiveSearchHost");

        /// <summary>The channel analyst as the server's feeder makes it: from the registry, its events to the list.</summary>
        private static ChannelModuleBase Start(PluginRegistry registry, Guid channel, ServerRole role, List<RawEvent> events, AnalyticsSource analytics = null)
        {
            var setup = Setup(channel, role);
            setup.Search = analytics ?? setup.Search;
            var analyst = (ChannelModuleBase)Activator.CreateInstance(registry.FindType(registry.AnalystTypes, ChannelType), true);
            analyst.EventProduced = (e, alarm) => events.Add(e);
            analyst.StartSession(ChannelType, new EventsDeclaration(registry.EventTypes), new DataProvidingStartingParameters(new DataObtainingParameters(channel, setup)));
            return analyst;
        }

        /// <summary>A 640x480 frame with one person (by default a box a tenth wide, 0.4 high) with its colours and appearance features.</summary>
        private static AnalysisFrame PersonFrame(DateTime time, float feature, AnalystStatusCodes status = AnalystStatusCodes.Ok, Rect? box = null)
        {
            var person = new DetectionItem(box ?? new Rect(0.3, 0.3, 0.1, 0.4), 0, "person");
            return new AnalysisFrame(new List<DetectionItem> { person }, null,
                new Dictionary<DetectionItem, IReadOnlyList<ObjectColor>> { { person, new[] { new ObjectColor(1, 0, 0), new ObjectColor(0, 0, 1) } } },
                new Dictionary<DetectionItem, float[]> { { person, CrossCameraGroupingTests.Embedding(feature) } }, null, null, null, null, null, null, status);
        }

        private static FrameBuffer Picture(DateTime time) => new FrameBuffer(640, 480, new byte[640 * 480 * 3], time, 24, 0);

        private static List<FramePartLink> Stored(Guid channel)
        {
            global::CrossCameraGrouping.ArchiveHelper.CurrentArchiveHelper = new CrossCameraGroupingTests.Archive(CrossCameraGroupingTests.Start, CrossCameraGroupingTests.Start.AddMinutes(5), channel);
            var search = CrossCameraGroupingTests.Search(channel);
            return CrossCameraGroupingTests.Run("InteractiveSearchRequestProcessor", new InteractiveSearchRequest { SearchParams = search }).OfType<FramePartLink>().ToList();
        }

        [Fact]
        public void FedChannelPublishesAndStoresEachNewMovingObjectOnce()
        {
            var registry = Load();
            Assert.Equal("InteractiveSearch.Server", registry.Plugins[new Guid("3A0A66CA-CB18-4F06-8D6F-EA8732B64531")].Name);
            CrossCameraGroupingTests.Start = DateTime.UtcNow;
            var channel = Guid.NewGuid();
            var events = new List<RawEvent>();
            using (var feeder = new AnalystFeeder(registry, (c, e, alarm) => events.Add(e)))
            {
                feeder.Start(new[] { new AnalystChannelSetting(channel, ChannelType, Setup(channel, ServerRole.Solo)) });
                var time = CrossCameraGroupingTests.Start.AddSeconds(5);
                feeder.OnFrame(channel, time, new[] { new Rect(0.3, 0.3, 0.1, 0.4) });
                // The same object a moment later is the same track: not published again.
                feeder.OnFrame(channel, time.AddMilliseconds(200), new[] { new Rect(0.31, 0.3, 0.1, 0.4) });
            }

            var published = Assert.IsType<MotionObjectEvent>(Assert.Single(events));
            Assert.Equal(-1, published.ObjType);
            Assert.Equal(0.3, published.L, 6);
            Assert.Equal(new[] { published.Id }, Stored(channel).Select(l => l.id));
        }

        [Fact]
        public void ChannelStartedByTheServerTakesItsLegacySettingsFromTheServersChannelConfig()
        {
            var registry = Load();
            var channel = new SecChannel { Id = Guid.NewGuid(), Name = "Hall", IsInteractiveSearchEnabled = true, IsLegacyInteractiveSearchEnabled = true,
                MinIxObjWidth = 0.2f, MaxIxObjWidth = 0.8f, MinIxObjHeight = 0.02f, MaxIxObjHeight = 0.8f };
            var common = new Tests.FaceDetection.FaceDetectionTests.Config();
            common.Common.ChannelsConfig.RootSecObject.channels.Add(channel);
            var events = new List<RawEvent>();
            using (var feeder = new AnalystFeeder(registry, (c, e, alarm) => events.Add(e)))
            {
                // as the server starts it: no settings stored for it on the channel, the server's configuration
                feeder.Start(new[] { new AnalystChannelSetting(channel.Id, ChannelType, null) { Channel = channel, Configuration = new ServerSystemConfiguration(common) } });
                var time = DateTime.UtcNow;
                // narrower than the channel's smallest object, then wide enough
                feeder.OnFrame(channel.Id, time, new[] { new Rect(0.1, 0.3, 0.1, 0.4) });
                feeder.OnFrame(channel.Id, time.AddSeconds(1), new[] { new Rect(0.6, 0.3, 0.3, 0.4) });
            }

            Assert.Equal(0.6, Assert.IsType<MotionObjectEvent>(Assert.Single(events)).L, 6);
        }

        [Fact]
        public void AnalysedPersonIsPublishedWithItsAppearanceAndFailuresOfTheAnalyticsAreReported()
        {
            var registry = Load();
            CrossCameraGroupingTests.Start = DateTime.UtcNow;
            var channel = Guid.NewGuid();
            var events = new List<RawEvent>();
            var analyst = Start(registry, channel, ServerRole.Solo, events);
            var time = CrossCameraGroupingTests.Start.AddSeconds(5);

            analyst.ProcessAnalysisFrame(Picture(time), null, PersonFrame(time, 0));
            var person = Assert.IsType<MotionObjectEvent>(Assert.Single(events));
            Assert.Equal((int)PossibleClasses.Human, person.ObjType);
            Assert.Equal(CrossCameraGroupingTests.Embedding(0), person.Embedding);
            var index = (McIndex)Timing.MotionObjectIndexer.WUj0NMvqJe().eZwH2ugZyo(person.Data);
            Assert.Equal(1f, ((PersonIndex)index.ObjectIndex).Colors[0].R);
            Assert.Equal(new[] { person.Id }, Stored(channel).Select(l => l.id));

            // A failed neural engine stops the frame; a GPU failure is reported and the frame still indexed.
            events.Clear();
            analyst.ProcessAnalysisFrame(Picture(time.AddSeconds(10)), null, PersonFrame(time.AddSeconds(10), 100, AnalystStatusCodes.InitializeFailed));
            Assert.IsType<NnEngineNotInitializedEvent>(Assert.Single(events));
            events.Clear();
            analyst.ProcessAnalysisFrame(Picture(time.AddSeconds(20)), null, PersonFrame(time.AddSeconds(20), 100, AnalystStatusCodes.GpuNotFound));
            Assert.Equal(new[] { typeof(GpuNotWorkingEvent), typeof(MotionObjectEvent) }, events.Select(e => e.GetType()));
            // A person box too wide for a person is not published.
            events.Clear();
            var wide = new DetectionItem(new Rect(0.1, 0.3, 0.5, 0.2), 0, "person");
            analyst.ProcessAnalysisFrame(Picture(time.AddSeconds(30)), null, new AnalysisFrame(new List<DetectionItem> { wide }, null,
                new Dictionary<DetectionItem, IReadOnlyList<ObjectColor>> { { wide, new[] { new ObjectColor(0, 1, 0), new ObjectColor(0, 1, 0) } } },
                new Dictionary<DetectionItem, float[]> { { wide, CrossCameraGroupingTests.Embedding(50) } }, null, null, null, null, null, null, AnalystStatusCodes.Ok));
            Assert.Empty(events);
        }

        [Fact]
        public void IndexerPassesItsObjectsOnAndTheStoringNodePublishesThem()
        {
            var registry = Load();
            CrossCameraGroupingTests.Start = DateTime.UtcNow;
            var channel = Guid.NewGuid();
            var indexerEvents = new List<RawEvent>();
            var storingEvents = new List<RawEvent>();
            var indexer = Start(registry, channel, ServerRole.VideoAnalyticsServer, indexerEvents);
            var storing = Start(registry, channel, ServerRole.ArchiveServer, storingEvents);
            var time = CrossCameraGroupingTests.Start.AddSeconds(5);

            indexer.ProcessAnalysisFrame(Picture(time), null, PersonFrame(time, 0));
            var notify = Assert.IsType<InteractiveSearchIndexesNotifyEvent>(Assert.Single(indexerEvents));
            // The storing node indexes nothing itself, and publishes and stores what the indexer sent.
            storing.ProcessAnalysisFrame(Picture(time), null, PersonFrame(time, 0));
            Assert.Empty(storingEvents);
            Assert.Null(storing.ProcessCommand(new ProcessEventFromVideoAnalyticsServerCommand(notify)));
            var published = Assert.IsType<MotionObjectEvent>(Assert.Single(storingEvents));
            Assert.Equal((int)PossibleClasses.Human, published.ObjType);
            Assert.Equal(new[] { published.Id }, Stored(channel).Select(l => l.id));
            // An object narrower than the channel's smallest size is not passed on, so not published.
            indexerEvents.Clear();
            storingEvents.Clear();
            indexer.ProcessAnalysisFrame(Picture(time.AddSeconds(10)), null, PersonFrame(time.AddSeconds(10), 50, box: new Rect(0.6, 0.3, 0.01, 0.04)));
            storing.ProcessCommand(new ProcessEventFromVideoAnalyticsServerCommand(Assert.Single(indexerEvents)));
            Assert.Empty(storingEvents);
            // The storing node has no command handler: search commands get no answer there.
            Assert.Null(storing.ProcessCommand(new GetAvailableFiltersCommand()));
        }

        [Fact]
        public void SearchCommandsAnswerFiltersTrackingAndColourPatterns()
        {
            var registry = Load();
            var analyst = Start(registry, Guid.NewGuid(), ServerRole.Solo, new List<RawEvent>());

            Assert.Equal(new[] { SearchFilterType.Humans, SearchFilterType.Vehicles }, ((HashSet<SearchFilterType>)analyst.ProcessCommand(new GetAvailableFiltersCommand())).OrderBy(f => f).ToArray());
            Assert.Equal(true, analyst.ProcessCommand(new GetMotionTrackingEnabledCommand()));
            Assert.Null(analyst.ProcessCommand("unknown"));

            // A colour pattern: one whole-frame person drawn in the colours asked for.
            var found = (IReadOnlyList<IMotionObjectDescription>)analyst.ProcessCommand(new FindObjectByColorCommand(PossibleClasses.Human, new[] { Color.Red, Color.Blue }));
            var pattern = Assert.Single(found);
            Assert.Equal(new Rect(0, 0, 1, 1), pattern.ObjectRect);
            var drawn = (PersonIndex)((McIndex)pattern.Index).ObjectIndex;
            Assert.True(drawn.IsDrawn);
            Assert.Equal(new[] { 1f, 0f }, drawn.Colors.Select(c => c.R));
        }
        [Fact]
        public void PatternAndCrossCameraCommandsIndexThePersonsOfAPicture()
        {
            var registry = Load();
            var channel = Guid.NewGuid();
            var analyst = Start(registry, channel, ServerRole.Solo, new List<RawEvent>(), new BricksAnalytics());

            // The picture is detected padded into 640x640: the person's box is in those units.
            var found = (IReadOnlyList<IMotionObjectDescription>)analyst.ProcessCommand(new FindPatternObjectCommand(PossibleClasses.Human, 160, 120, MarkedPicture(), 480));
            var pattern = Assert.Single(found);
            Assert.Equal(new[] { 20, 30, 20, 60 }, new[] { pattern.ObjectRect.X, pattern.ObjectRect.Y, pattern.ObjectRect.Width, pattern.ObjectRect.Height }.Select(v => (int)Math.Round(v * 640)));
            var person = (PersonIndex)((McIndex)pattern.Index).ObjectIndex;
            Assert.False(person.IsDrawn);
            Assert.All(person.Colors, c => Assert.True(c.R > 0.7f && c.G < 0.2f));
            Assert.Equal(6, person.Embedding.Length);

            // Cross-camera: the persons of a full frame as links of this channel carrying their index.
            var links = (List<FramePartLink>)analyst.ProcessCommand(new FindObjectsCrossCameraCommand(new PixelImage(160, 120, MarkedPicture(), new DateTime(2026, 1, 1))));
            var link = Assert.Single(links);
            Assert.Equal(channel, link.srcid);
            Assert.Equal(new[] { 20, 30, 20, 60 }, new[] { link.place.X * 160, link.place.Y * 120, link.place.Width * 160, link.place.Height * 120 }.Select(v => (int)Math.Round(v)));
            Assert.Equal(PossibleClasses.Human, Timing.MotionObjectIndexer.WUj0NMvqJe().eZwH2ugZyo(link.index).GetObjectClass());
        }
    }
}
