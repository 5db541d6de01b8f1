using System;
using System.Linq;
using App.Client.PluginLoading;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Common;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Xunit;

namespace Tests.ArchiveStorage
{
    // The server's archive as the plug-ins search it (045 ServerArchiveService), over an archive of 014's tests.
    public partial class ArchiveStorageTests
    {
        [Fact]
        public void ServerArchiveServiceFindsTheArchivesEventsAndTheConfigsChannelsForThePlugins()
        {
            var drive = NewDrive("s1");
            SetUp(config, settings, drive);
            var archive = Start(drive, true);
            var initiator = new SystemInitiator(SystemInitiatorTypes.ArchiveModule);
            var face = new FaceDetectedEvent(T0.AddSeconds(3), new byte[] { 1 }, Guid.NewGuid(), Guid.Empty, 0.1, 0.2, 0.3, 0.4);
            archive.AddEvent(CoreEvent.CreateChannelEvent(channel, face, initiator, EventCategories.Alarm));
            archive.AddEvent(CoreEvent.CreateSystemEvent(new ArchiveWriteSpeedEvent(7.5) { EventTime = T0.AddSeconds(2) }, initiator, EventCategories.Info));
            var common = new Tests.FaceDetection.FaceDetectionTests.Config();
            common.Common.ChannelsConfig.RootSecObject.channels.Add(new SecChannel { Id = channel, Name = "Till", Ip = "127.0.0.1" });
            common.Common.ChannelsConfig.RootSecObject.channels.Add(new SecChannel { Id = Guid.NewGuid(), Name = "Door" });
            IArchiveService service = new ServerArchiveService(() => archive, common);

            var request = new FindSpecialEventsRequest(SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { channel }), typeof(FaceDetectedEvent).GUID,
                SelectedItems<EventCategories>.CreateAll(), T0.AddMinutes(-1), T0.AddMinutes(1), true, 0, 100, null, null);
            FindSpecialEventsResult found = null;
            Assert.True(Wait(() => (found = service.FindSpecialEvents(request)).Events.Length > 0, 30000));
            Assert.Equal(face.Id, Assert.IsType<FaceDetectedEvent>(found.Events.Single().RawEvent).Id);
            Assert.Equal(channel, found.Events.Single().ChannelId);
            // another period, another type: nothing
            Assert.Empty(service.FindSpecialEvents(request.WithStartTime(T0.AddSeconds(10))).Events);
            Assert.Empty(service.FindSpecialEvents(new FindSpecialEventsRequest(request.SelectedChannels, typeof(ArchiveWriteSpeedEvent).GUID,
                request.SelectedCategories, request.StartTime, request.FinishTime, true, 0, 100, null, null)).Events);

            var log = service.FindUnifiedLogEventsAsync(new FindUnifiedLogEventsRequest(SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { CoreEvent.SystemEventId }),
                SelectedItems<EventCategories>.CreateAll(), SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { typeof(ArchiveWriteSpeedEvent).GUID }),
                T0.AddMinutes(-1), T0.AddMinutes(1), SelectedItems<EventInitiatorTypes>.CreateAll(), SelectedItems<Guid>.CreateAll(), true, 0, 100, null)).Result;
            Assert.Equal(7.5, Assert.IsType<ArchiveWriteSpeedEvent>(log.EventsWithInitiator.Single().RawEvent).WriteSpeed);

            Assert.Equal(new[] { "Till", "Door" }, service.GetChannelInfos(null).Select(c => c.Name));
            Assert.Equal("127.0.0.1", service.GetChannelInfos(channel).Single().Ip);
        }
    }
}
