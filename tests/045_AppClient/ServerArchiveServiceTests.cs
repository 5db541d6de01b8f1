using System;
using System.Collections.Generic;
using System.Linq;
using App.Client.PluginLoading;
using ArchiveStorage;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Common;
using Gardalor.Config;
using Gardalor.Frames;
using Gardalor.Frames.Video;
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

        /// <summary>
        /// The camera kit's H.264 video (320x240, a key picture every 5) recorded on the channel as 10 frames, 200 ms apart
        /// from T0; the archive started again on it (with its event database or not).
        /// </summary>
        private ArchiveManager RecordVideo(string name, bool withDatabase = false)
        {
            var pictures = new List<byte[]>();
            var picture = new List<byte>();
            foreach (var unit in IpCamera.StandInCamera.SplitAnnexB(Tests.CameraKit.CameraKitHost.H264("320x240")))
            {
                picture.AddRange(new byte[] { 0, 0, 0, 1 }.Concat(unit));
                if ((unit[0] & 0x1f) == 1 || (unit[0] & 0x1f) == 5)
                {
                    pictures.Add(picture.ToArray());
                    picture.Clear();
                }
            }
            var drive = NewDrive(name);
            SetUp(config, settings, drive);
            var archive = Start(drive, false);
            var task = archive.CreateArchiveTask(Gardalor.NewArchive.ArchiveTypes.Video, channel);
            var sequence = Guid.NewGuid();
            for (var i = 0; i < 10; i++)
            {
                RawFrame frame = i % 5 == 0 ? (RawFrame)new RawH264IFrame() : new RawH264PFrame();
                frame.TimeStamp = T0.AddMilliseconds(200 * i);
                frame.UndecodedRefData = new ArchiveKeys.ChunkBytes(pictures[i]);
                var wrapper = RawFrameWrapper.CreateFromRawFrame(frame);
                wrapper.Id = new FrameId { SeqId = sequence, NumInSeq = i };
                if (i % 5 != 0)
                {
                    wrapper.PrevFrameId = new FrameId { SeqId = sequence, NumInSeq = i - 1 };
                    wrapper.DependenciesCount = i % 5;
                }
                Assert.True(task.TryArchiveFrame(wrapper));
            }
            Assert.True(archive.StopWorker(20000));
            return Start(drive, withDatabase);
        }

        [Fact]
        public void ServerArchiveServiceGivesThePluginsTheDecodedFrameNearATime()
        {
            var reloaded = RecordVideo("frames");
            IArchiveService service = new ServerArchiveService(() => reloaded, new Tests.FaceDetection.FaceDetectionTests.Config());

            // near 1.25 s: the P frame at 1.2 s, decoded after the key frame at 1.0 s it depends on
            Assert.True(service.TryGetFrame(channel, T0.AddMilliseconds(1250), out var width, out var height, out var format, out var stride, out var data, out var time));
            Assert.Equal(new[] { 320, 240, 0, 960 }, new[] { width, height, format, stride });
            Assert.True(data.Length >= 960 * 240);
            Assert.Equal(T0.AddMilliseconds(1200), time);
            // 030's heat-map frame layer (the picture under the drawn map) gets the camera's picture at its size
            var frameLayer = new HeatMapCaching.ArchiveFrameLayer(service, null, Tests.HeatMaps.HeatMapConfiguration.Create(new Dictionary<Guid, string>()), null,
                new HeatMapCaching.QueryCriteria { ChannelId = channel, StartTime = T0, EndTime = T0.AddSeconds(2) });
            frameLayer.Compose(false);
            Assert.Equal(new System.Drawing.Size(320, 240), frameLayer.Image.Size);
            // after / before a frame's time; the earliest frame (004's store cleanup asks after DateTime.MinValue)
            Assert.True(service.TryGetFrame(channel, T0.AddMilliseconds(1200), out _, out _, out _, out _, out _, out time, ArchiveFrameSearchDirection.Greater));
            Assert.Equal(T0.AddMilliseconds(1400), time);
            Assert.True(service.TryGetFrame(channel, T0.AddMilliseconds(1200), out _, out _, out _, out _, out _, out time, ArchiveFrameSearchDirection.Less));
            Assert.Equal(T0.AddMilliseconds(1000), time);
            Assert.True(service.TryGetFrame(channel, DateTime.MinValue, out _, out _, out _, out _, out _, out time, ArchiveFrameSearchDirection.Greater));
            Assert.Equal(T0, time);
            // nothing before the recording, nothing on another channel
            Assert.False(service.TryGetFrame(channel, T0, out _, out _, out _, out _, out data, out time, ArchiveFrameSearchDirection.Less));
            Assert.Null(time);
            Assert.False(service.TryGetFrame(Guid.NewGuid(), T0.AddSeconds(1), out _, out _, out _, out _, out _, out _));
        }
    }
}
