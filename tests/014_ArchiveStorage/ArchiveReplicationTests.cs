using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ArchiveStorage;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.Frames.Video;
using Gardalor.RealTimeFrameProviding;
using Xunit;
using ArchiveKey = ArchiveCommon.ArchiveKey;
using ArchiveTypes = Gardalor.NewArchive.ArchiveTypes;
using MediaTypes = Gardalor.NewArchive.MediaTypes;

namespace Tests.ArchiveStorage
{
    public partial class ArchiveStorageTests
    {
        /// <summary>
        /// Replication in process (the peer server's archive frame requests are licence-refused on a keyless
        /// server): a peer archive on one drive holds a recording; this archive, in participation (replication
        /// server) mode with a schedule open all day, runs its replication task, which asks the peer's frames from
        /// the start of the window on (read by 026's playback session, as the peer's archive frames processor
        /// does) and writes them into its own drive.
        /// </summary>
        [Fact]
        public void ReplicationCopiesAPeerArchivesRecordingIntoThisArchive()
        {
            var peerDrive = NewDrive("peer");
            SetUp(config, settings, peerDrive);
            var peer = Start(peerDrive, false);
            var recording = peer.CreateArchiveTask(ArchiveTypes.Video, channel);
            for (var i = 0; i < 20; i++)
                Assert.True(recording.TryArchiveFrame(RawFrameWrapper.CreateFromRawFrame(new RawH264IFrame(new ArchiveKeys.ChunkBytes(new byte[100])) { TimeStamp = T0.AddMilliseconds(200 * i) })));
            Assert.True(peer.StopWorker(20000));
            peer = Start(peerDrive, false);

            var localDrive = NewDrive("local");
            var localConfig = new ArchiveConfig { FirebirdConfig = { Password = config.FirebirdConfig.Password } };
            SetUp(localConfig, settings, localDrive);
            var local = Start(localDrive, false, localConfig);
            var replicationServer = new HostCore { Participation = true };
            replicationServer.Settings.archiveDrivesList.Add(localDrive);
            ArchiveCommon.ArchiveTimeSourceProvider.SetCore(replicationServer);
            var schedule = new ReplicationSheduler { IsActive = true, StartTime = DateTime.Today, IsDay1 = true, IsDay2 = true, IsDay3 = true, IsDay4 = true, IsDay5 = true, IsDay6 = true, IsDay7 = true };
            var stream = local.CreateArchiveTask(ArchiveTypes.Video, channel);
            var writer = new Writer(stream);
            using (var replication = local.CreateReplicationTask(channel, stream, ArchiveTypes.Video, schedule))
            {
                replication.InitializeSync(new NothingYet(), writer, new PeerFrames(this, peer), Guid.NewGuid());
                replication.StartSync();
                Assert.True(Wait(() => writer.Written == 20, 30000), "written " + writer.Written);
            }
            Assert.True(local.StopWorker(20000));

            var reloaded = Start(localDrive, false, localConfig);
            var key = new ArchiveKey(ArchiveTypes.Video, MediaTypes.Video, channel);
            using (var source = reloaded.GetEventReader(key))
            using (var read = source.CreateReader(T0.AddSeconds(0.1), Gardalor.NewArchive.SearchTypes.NearestIFrame))
            using (var reader = reloaded.CreateFrameReader(read, key))
                Assert.Equal(Enumerable.Range(0, 20).Select(i => T0.AddMilliseconds(200 * i)), reader.ReadRawFrames(new ArchiveCommon.ChunkRequest { Count = 30 }, out _).Select(c => c.Chunk.TimeStamp));
            // A replication task is refused outside participation mode.
            ArchiveCommon.ArchiveTimeSourceProvider.SetCore(new HostCore());
            Assert.Throws<ArchiveExternalSyncException>(() => reloaded.CreateReplicationTask(channel, reloaded.CreateArchiveTask(ArchiveTypes.Video, channel), ArchiveTypes.Video, schedule));
        }

        /// <summary>The peer's archive frames from a time on, as its playback session sends them, then its end.</summary>
        private class PeerFrames : ExternalFramesReceiver
        {
            private readonly ArchiveStorageTests test;
            private readonly ArchiveManager peer;

            public PeerFrames(ArchiveStorageTests test, ArchiveManager peer)
            {
                this.test = test;
                this.peer = peer;
            }

            public override void GoToTime(DateTime time)
            {
                new Thread(() =>
                {
                    var played = new global::ArchiveFrameReaders.ArchiveJobContext(100);
                    new global::ArchiveFrameReaders.ArchiveFramesReceiver(new ArchiveFramesReceiverParams(Guid.NewGuid(), test.channel, new FrameLink(test.channel, time, null),
                            null, Guid.NewGuid(), true, 1.0, false, false, false, false, Gardalor.NewArchive.SearchTypes.Nearest, true), played, 8,
                        new global::ArchiveFrameReaders.ArchiveSource(new m7PtxAxH3O98Jrwsbct.ArchiveAccessor(new ArchivePlaybackIndex(peer))),
                        ArchiveChannelType.Schedule).Start();
                    played.WaitFinished(20000);
                    while (played.TryDequeueResult(out var message))
                        foreach (var frame in message.Frames?.FrameWithDepends ?? new RawFrameWrapper[0])
                            RaiseReceivedFrame(frame);
                    RaiseSyncEndArchive();
                }) { IsBackground = true }.Start();
            }

            public override void GetFramesReceiver()
            {
            }
        }

        private class Writer : ArchiveWriter
        {
            private readonly ArchiveCommon.ArchiveFramesStream task;
            public int Written;

            public Writer(ArchiveCommon.ArchiveFramesStream task) => this.task = task;

            public override bool CheckSupportCount() => true;

            public override void AddFrames(RawFrameWrapper[] frames) => Written += frames.Count(task.TryArchiveFrame);
        }

        private class NothingYet : ArchiveInfo
        {
            public override DateTime? GetLastTimeFrame() => null;
        }
    }
}
