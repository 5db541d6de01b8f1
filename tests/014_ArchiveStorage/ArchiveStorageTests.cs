using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ArchiveStorage;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.Frames;
using Gardalor.Frames.Video;
using Gardalor.RealTimeFrameProviding;
using Xunit;
using ArchiveKey = ArchiveCommon.ArchiveKey;
using ArchiveTypes = Gardalor.NewArchive.ArchiveTypes;
using MediaTypes = Gardalor.NewArchive.MediaTypes;

namespace Tests.ArchiveStorage
{
    /// <summary>
    /// The archive engine as the server runs it: drives from the settings, ArchiveManager with its worker,
    /// channels registered with their thinning plan, frames handed in through the archive task, events
    /// through AddEvent (into the Firebird server of .ci/run).
    /// </summary>
    public partial class ArchiveStorageTests : IDisposable
    {
        private readonly DateTime T0 = DateTime.UtcNow.AddSeconds(-30);
        private readonly string root = Path.Combine(Path.GetTempPath(), "archive014-" + Guid.NewGuid().ToString("N"));
        private readonly ArchiveConfig config = new ArchiveConfig();
        private readonly ArchiveCommon.ArchiveSettings settings = new ArchiveCommon.ArchiveSettings();
        private readonly Guid channel = Guid.NewGuid();
        private readonly List<ArchiveManager> started = new List<ArchiveManager>();
        private ArchiveThinningSettings thinning;

        public ArchiveStorageTests()
        {
            Directory.CreateDirectory(root);
            ArchiveCommon.ArchivePaths.DataFolder = Path.Combine(root, "data");
            config.FirebirdConfig.Password = Environment.GetEnvironmentVariable("GARDALOR_FIREBIRD_PASSWORD");
        }

        public void Dispose()
        {
            foreach (var archive in started)
                archive.StopWorker(20000);
            ArchiveCommon.ArchiveTimeSourceProvider.SetCore(null);
            try { Directory.Delete(root, true); } catch (IOException) { }
        }

        private ArchiveDriveSettings NewDrive(string name)
        {
            Directory.CreateDirectory(Path.Combine(root, name));
            return new ArchiveDriveSettings { DriveName = Path.Combine(root, name) + "/", Path = "Archive", MaxArchiveSize = 2000, MinFreeSpace = 100 };
        }

        private static void SetUp(ArchiveConfig archiveConfig, ArchiveCommon.ArchiveSettings archiveSettings, ArchiveDriveSettings drive)
        {
            ArchiveDriveProcessor.ProcessArchiveDrives(archiveSettings, new List<ArchiveDriveSettings>(), new List<ArchiveDriveSettings> { drive },
                new List<Guid>(), new List<string>(), archiveConfig, ArchiveManager.LocalArchiveId);
        }

        private ArchiveManager Start(ArchiveDriveSettings drive, bool withDatabase) => Start(drive, withDatabase, config);

        private ArchiveManager Start(ArchiveDriveSettings drive, bool withDatabase, ArchiveConfig config)
        {
            var archive = new ArchiveManager(config, true, settings, new ArchiveCommon.FrameDecodingService(), new ConfigReader());
            archive.AddArchive(ArchiveManager.LocalArchiveId, true);
            ArchiveDriveProcessor.LoadArchiveFromDrives(archive, new Sizes { Days = config.ArchiveMaxHoleSizeForDeepnessCalculationInDays }, new List<ArchiveDriveSettings> { drive }, new List<ArchiveDriveSettings>(),
                new List<Guid>(), new List<string>(), config, ArchiveManager.LocalArchiveId);
            if (withDatabase)
                Assert.True(archive.StartDatabaseWriter());
            var core = new HostCore();
            core.Settings.archiveDrivesList.Add(drive);
            ArchiveCommon.ArchiveTimeSourceProvider.SetCore(core);
            var camera = new SecChannel { Id = channel, Name = "Camera 1", ArchiveEnabled = true, ArchiveMinDeepnessInDays = 1, ArchiveMaxDeepnessInDays = 30, ArchiveThinningSettings = thinning };
            Assert.True(archive.AddChannel(ArchiveManager.LocalArchiveId, channel, camera.Name, ArchiveChannelType.Camera,
                ThinningPlan.Create(camera, new ArchiveCommon.ArchiveOptions())));
            archive.StartWorker();
            started.Add(archive);
            Assert.True(Wait(() => archive.LoadState() == ArchiveSystemState.Working, 20000));
            return archive;
        }

        private static bool Wait(Func<bool> condition, int timeoutMs)
        {
            for (var waited = 0; waited < timeoutMs; waited += 100)
            {
                if (condition())
                    return true;
                Thread.Sleep(100);
            }
            return condition();
        }

        [Fact]
        public void DriveSetupCreatesTheLogicalDriveForThisArchiveAndRefusesAnotherArchivesDriveOutsideDemoMode()
        {
            var drive = NewDrive("d1");
            SetUp(config, settings, drive);

            Assert.Equal(ArchiveDriveStatus.Normal, drive.DriveStatus);
            var saved = ArchiveLogicDriveConfig.Deserialize(Path.Combine(drive.DriveName, "Archive", "ArchiveLogicDrive.xml"), null);
            Assert.Equal(drive.DriveId, saved.ArchiveLogicDriveId);
            Assert.Equal(config.ArchiveId, saved.ArchiveId);

            // The same folder set up for another archive: refused, unless in demo mode (a small archive is taken over).
            var other = new ArchiveConfig();
            var again = new ArchiveDriveSettings { DriveName = drive.DriveName, Path = "Archive" };
            SetUp(other, settings, again);
            Assert.NotEqual(ArchiveDriveStatus.Normal, again.DriveStatus);
            try
            {
                PathProvider.DemoMode = true;
                SetUp(other, settings, again = new ArchiveDriveSettings { DriveName = drive.DriveName, Path = "Archive" });
            }
            finally
            {
                PathProvider.DemoMode = false;
            }
            Assert.Equal(ArchiveDriveStatus.Normal, again.DriveStatus);
            Assert.Equal(drive.DriveId, again.DriveId);
            saved = ArchiveLogicDriveConfig.Deserialize(Path.Combine(drive.DriveName, "Archive", "ArchiveLogicDrive.xml"), null);
            Assert.Equal(other.ArchiveId, saved.ArchiveId);
            Assert.True(saved.IsTemporalArchive);
        }

        [Fact]
        public void RecordsFramesIntoArchiveFilesOnTheDriveAndReadsThemBackByTimeAfterALoad()
        {
            var drive = NewDrive("d2");
            SetUp(config, settings, drive);
            var archive = Start(drive, false);
            var task = archive.CreateArchiveTask(ArchiveTypes.Video, channel);
            var sequence = Guid.NewGuid();
            for (var i = 0; i < 20; i++)
            {
                RawFrame frame = i % 5 == 0 ? (RawFrame)new RawH264IFrame() : new RawH264PFrame();
                frame.TimeStamp = T0.AddMilliseconds(200 * i);
                var wrapper = RawFrameWrapper.CreateFromRawFrame(frame);
                wrapper.Id = new FrameId { SeqId = sequence, NumInSeq = i };
                if (i % 5 != 0)
                {
                    wrapper.PrevFrameId = new FrameId { SeqId = sequence, NumInSeq = i - 1 };
                    wrapper.DependenciesCount = i % 5;
                }
                Assert.True(task.TryArchiveFrame(wrapper));
            }
            // A P frame that names no frame before it cannot be stored.
            Assert.False(task.TryArchiveFrame(RawFrameWrapper.CreateFromRawFrame(new RawH264PFrame { TimeStamp = T0.AddSeconds(5) })));
            Assert.True(archive.StopWorker(20000));
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(drive.DriveName, "Archive", ArchiveFileManager.MediaFolder, channel.ToString("N")), "*", SearchOption.AllDirectories));

            // A new archive on the same drive loads the files and plays them from the key frame before 1.1 s.
            var reloaded = Start(drive, false);
            var key = new ArchiveKey(ArchiveTypes.Video, MediaTypes.Video, channel);
            using (var source = reloaded.GetEventReader(key))
            {
                var fragment = source.FindFragments(T0.AddMinutes(-1), T0.AddMinutes(1)).Single();
                Assert.Equal(T0, fragment.FromTimeUtc);
                Assert.Equal(T0.AddSeconds(3.8), fragment.ToTimeUtc);
                using (var stream = source.CreateReader(T0.AddSeconds(1.1), Gardalor.NewArchive.SearchTypes.NearestIFrame))
                using (var reader = reloaded.CreateFrameReader(stream, key))
                {
                    var chunks = reader.ReadRawFrames(new ArchiveCommon.ChunkRequest { Count = 30 }, out var status);
                    Assert.Equal(MediaStreamStatuses.WriteTimeInFuture, status);
                    Assert.Equal(Enumerable.Range(5, 15).Select(i => T0.AddMilliseconds(200 * i)), chunks.Select(c => c.Chunk.TimeStamp));
                    Assert.Equal(FrameEncodingFormats.H264_I, chunks[0].Chunk.EncodingFormat);
                    Assert.Equal(FrameEncodingFormats.H264_P, chunks[1].Chunk.EncodingFormat);

                    // 026's playback session plays the channel from 1 s on, to the end, through the engine's playback index.
                    var played = new global::ArchiveFrameReaders.ArchiveJobContext(100);
                    new global::ArchiveFrameReaders.ArchiveFramesReceiver(new ArchiveFramesReceiverParams(Guid.NewGuid(), channel, new FrameLink(channel, T0.AddSeconds(1), null),
                            null, Guid.NewGuid(), true, 1.0, false, false, false, false, Gardalor.NewArchive.SearchTypes.Nearest, true), played, 8,
                        new global::ArchiveFrameReaders.ArchiveSource(new m7PtxAxH3O98Jrwsbct.ArchiveAccessor(new ArchivePlaybackIndex(reloaded))),
                        ArchiveChannelType.Schedule).Start();
                    Assert.True(played.WaitFinished(20000));
                    var messages = new List<global::ArchiveFrameReaders.ArchiveStatusMessage>();
                    while (played.TryDequeueResult(out var message))
                        messages.Add(message);
                    Assert.Equal(chunks.Select(c => c.Chunk.TimeStamp), messages.Where(m => m.Frames != null).SelectMany(m => m.Frames.FrameWithDepends).Select(f => f.TimeStamp));
                    Assert.True(messages.Last().IsEnd);
                }
            }
        }

        /// <summary>A frame handed in for a channel that was never added (no thinning layer takes it) is dropped; the channel's frames after it are still written.</summary>
        [Fact]
        public void AFrameOfAChannelTheArchiveHasNoLayersForDoesNotStopTheRecordingOfTheOthers()
        {
            var drive = NewDrive("unknown");
            SetUp(config, settings, drive);
            var archive = Start(drive, false);
            Assert.True(archive.CreateArchiveTask(ArchiveTypes.Video, Guid.NewGuid()).TryArchiveFrame(RawFrameWrapper.CreateFromRawFrame(new RawH264IFrame { TimeStamp = T0 })));
            var task = archive.CreateArchiveTask(ArchiveTypes.Video, channel);
            for (var i = 1; i <= 5; i++)
                Assert.True(task.TryArchiveFrame(RawFrameWrapper.CreateFromRawFrame(new RawH264IFrame { TimeStamp = T0.AddSeconds(i) })));
            Assert.True(archive.StopWorker(20000));

            var reloaded = Start(drive, false);
            using (var source = reloaded.GetEventReader(new ArchiveKey(ArchiveTypes.Video, MediaTypes.Video, channel)))
                Assert.Equal(T0.AddSeconds(5), source.FindFragments(T0.AddMinutes(-1), T0.AddMinutes(1)).Single().ToTimeUtc);
        }

        [Fact]
        public void EventsGoToTheFirebirdDatabasesByTheirSaveModeAndAreFoundAgain()
        {
            var drive = NewDrive("d3");
            SetUp(config, settings, drive);
            var archive = Start(drive, true);
            var initiator = new SystemInitiator(SystemInitiatorTypes.ArchiveModule);
            var face = new FaceDetectedEvent(T0.AddSeconds(3), new byte[] { 1, 2, 3 }, Guid.NewGuid(), Guid.Empty, 0.1, 0.2, 0.3, 0.4);
            archive.AddEvent(CoreEvent.CreateSystemEvent(new ArchiveWriteSpeedEvent(12.5) { EventTime = T0.AddSeconds(2) }, initiator, EventCategories.Info));
            archive.AddEvent(CoreEvent.CreateChannelEvent(channel, face, initiator, EventCategories.Alarm));

            var channels = SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { CoreEvent.SystemEventId, channel });
            var types = SelectedItemsStrict<Guid>.CreateStrictSelective(new[] { typeof(ArchiveWriteSpeedEvent).GUID, typeof(FaceDetectedEvent).GUID });
            List<IArchiveEventWithInitiator> log = null;
            List<IArchiveEvent> special = null;
            Assert.True(Wait(() => archive.FindUnifiedLogEvents(new FindUnifiedLogEventsOptions(channels, SelectedItems<EventCategories>.CreateAll(), types,
                T0.AddMinutes(-1), T0.AddMinutes(1), SelectedItems<EventInitiatorTypes>.CreateAll(), SelectedItems<Guid>.CreateAll(), true, 0, 100, null,
                ArchiveTypes.Video), out log) > 0, 30000));
            Assert.True(Wait(() => archive.FindSpecialEvents(new FindSpecialEventsOptions(channels, typeof(FaceDetectedEvent).GUID, SelectedItems<EventCategories>.CreateAll(),
                T0.AddMinutes(-1), T0.AddMinutes(1), true, 0, 100, null, ArchiveTypes.Video, null), out special) > 0, 30000));

            // The write speed is a unified log event only, the face a special event only.
            var speed = Assert.IsType<ArchiveWriteSpeedEvent>(log.Single().RawEvent);
            Assert.Equal(12.5, speed.WriteSpeed);
            Assert.Equal(T0.AddSeconds(2), speed.EventTime);
            Assert.Equal(EventInitiatorTypes.System, log.Single().EventInitiator.EventInitiatorType);
            var found = Assert.IsType<FaceDetectedEvent>(special.Single().RawEvent);
            Assert.Equal(channel, special.Single().ChannelId);
            Assert.Equal(EventCategories.Alarm, special.Single().EventCategory);
            Assert.Equal(new[] { face.Id.ToString(), "0.1", "0.4" }, new[] { found.Id.ToString(), found.L.ToString(System.Globalization.CultureInfo.InvariantCulture), found.B.ToString(System.Globalization.CultureInfo.InvariantCulture) });
            Assert.Equal(new byte[] { 1, 2, 3 }, found.Data);
            // With the channel's video recorded from T0 (the server's archive info), the face is found again as a frame part by its id.
            ((HostCore)ArchiveCommon.ArchiveTimeSourceProvider.GetCore()).Archive = archive;
            Assert.True(archive.CreateArchiveTask(ArchiveTypes.Video, channel).TryArchiveFrame(RawFrameWrapper.CreateFromRawFrame(new RawH264IFrame { TimeStamp = T0 })));
            FramePartLink part = null;
            Assert.True(Wait(() => archive.FindFramePart(channel, face.Id, T0.AddSeconds(3), true, false, ArchiveTypes.Video, out part) == 1, 30000));
            Assert.Equal(new object[] { face.Id, channel, T0.AddSeconds(3) }, new object[] { part.id, part.srcid, part.timestmp });
            // The face (middle frequency) went to FDB1, the log to FDBU, both databases of the drive's one part.
            Assert.Equal(new[] { "FDB1", "FDBU" }, Directory.GetFiles(Path.Combine(drive.DriveName, "Archive", "db"), "*.fdb")
                .Select(f => Path.GetFileName(f).Split('_')[0]).OrderBy(n => n));
        }

        [Fact]
        public void ArchiveStateIsSavedAndLoadedAndReadsInactiveWithoutAStateFile()
        {
            var archive = new ArchiveManager(config, false, settings, new ArchiveCommon.FrameDecodingService(), new ConfigReader());
            Assert.Equal(ArchiveSystemState.Inactive, archive.LoadState());
            archive.SaveState(ArchiveSystemState.Working);
            Assert.Equal(ArchiveSystemState.Working, archive.LoadState());
            File.WriteAllText(ArchiveCommon.ArchivePaths.GetStateFilePath(), "broken");
            Assert.Equal(ArchiveSystemState.Inactive, archive.LoadState());
        }

        private class ConfigReader : ICommonConfigReader
        {
            public CommonConfig GetCommonConfig() => new CommonConfig("");
        }

        private class Sizes : IItemSizeProvider
        {
            public double Days = 1;
            public double GetSize(Guid itemId) => Days;
        }

        /// <summary>The server core the archive talks to: its settings hold the archive drives.</summary>
        private class HostCore : ArchiveCommon.IArchiveHostCore
        {
            public readonly ServerSettings Settings = new ServerSettings();
            public void SubscribeEvents(Guid subscriberId, SystemEventsSubscriber subscriber) { }
            public void UnsubscribeEvents(Guid subscriberId) { }
            public void PublishEvent(CoreEvent coreEvent) { }
            public ServerSettings GetServerSettings() => Settings;
            public bool IsSimulationMode => false;
            public bool Participation;
            public bool IsParticipationMode => Participation;
            public ArchiveManager Archive;
            public ArchiveCommon.ArchiveInfo2 GetArchiveInfo() => Archive?.GetArchiveCollection() ?? new ArchiveCommon.ArchiveInfo2(null);
        }
    }
}
