extern alias rp055;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using App.Client.PluginLoading;
using Gardalor.Analysis.VideoAnalysts;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.VideoAnalyticsServer;
using ChannelAnalysts;
using Gardalor.Archiving;
using InteractiveSearch.Common;
using InteractiveSearch.Common.Events;
using Tests.PluginLoading;
using Xunit;
using rp = rp055::RequestProcessors;
using sc = rp055::ServerCore;

namespace Tests.RequestAreas
{
    /// <summary>
    /// An indexer's event from the video analytics server reaches, through the
    /// server's sink (055 AnalyticsEventRouter over the feeder's analytics sessions), the analyst that raised it on
    /// the archive server: 039's storing channel, which publishes the indexer's objects.
    /// </summary>
    [Collection("InteractiveSearch")]
    public class AnalyticsEventRouterTests
    {
        private static readonly Guid ChannelType = new Guid("11EA4B56-559B-4AB7-B8A7-80EB116BF56D");

        private static AnalystChannelSetting Setting(Guid channel, ServerRole role) => new AnalystChannelSetting(channel, ChannelType, new ChannelSetup
        {
            Request = new ChannelRequest(new ChannelConfiguration(new[] { new SecChannel { Id = channel, IsInteractiveSearchEnabled = true, IsIndexatorEnabled = true } },
                new ArchiveConfig.ArchivePostgreSqlConfig { Ip = "127.0.0.1", Port = 5432, User = "postgres", Password = Environment.GetEnvironmentVariable("GARDALOR_PG_PASSWORD") }), null),
            Context = new ChannelContext { Role = role, Analytics = { ObjectClasses = DetectionClasses.Person | DetectionClasses.Vehicle }, ChannelConfiguration = { Value = new InteractiveSearchChannelSettings(new Rect(0, 0, 0.02, 0.02), new Rect(0, 0, 0.8, 0.8), new GUISDK.ZoneBase(), true, DetectionClasses.Person | DetectionClasses.Vehicle) } },
            Search = new MovingObjectsSource()
        });

        [Fact]
        public void IndexerEventFromTheAnalyticsServerReachesTheInitiatingChannelOnTheArchiveServer()
        {
            var registry = PluginFolder.Load(null, "004_CrossCameraGrouping", "039_InteractiveSearchHost");
            var channel = Guid.NewGuid();
            var indexerEvents = new List<RawEvent>();
            var storingEvents = new List<RawEvent>();
            using (var indexer = new AnalystFeeder(registry, (c, e, alarm) => indexerEvents.Add(e)))
            {
                indexer.Start(new[] { Setting(channel, ServerRole.VideoAnalyticsServer) });
                indexer.OnFrame(channel, DateTime.UtcNow, new[] { new Rect(0.3, 0.3, 0.1, 0.4) });
            }
            var notify = Assert.IsType<InteractiveSearchIndexesNotifyEvent>(Assert.Single(indexerEvents));
            using (var storing = new AnalystFeeder(registry, (c, e, alarm) => storingEvents.Add(e)))
            {
                storing.Start(new[] { Setting(channel, ServerRole.ArchiveServer) });
                rp.IVideoAnalyticsEventSink sink = new rp.AnalyticsEventRouter(new sc.AnalyticsSessionProvider(storing.GetAnalyticsSessions), null);
                sink.OnAnalyticsEvent(new VideoAnalyticsServerEvent { ChannelId = channel, RawEvent = notify, EventInitiator = new rp055::Logging.ExternalEventInitiator(ChannelType) });

                // Sent to the initiator only (not published as an event): the storing channel publishes the object.
                Assert.Equal(0.3, Assert.IsType<MotionObjectEvent>(Assert.Single(storingEvents)).L, 6);
            }
        }
    }
}
