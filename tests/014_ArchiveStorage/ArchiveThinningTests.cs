using System;
using System.Linq;
using ArchiveStorage;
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
        /// A channel kept whole for 1 day, then at 1 fps (thinning layer 1, 1 to 30 days): frames recorded
        /// three days ago at 5 fps go to both layers, layer 1 keeping one a second; the storage's worker pass
        /// (every minute) deletes the files past their layer's depth (recorded time and holes under 10 days: 3 days),
        /// and the recording then reads at 1 fps.
        /// </summary>
        [Fact]
        public void OldRecordingsAreThinnedToTheLayersFrameRate()
        {
            thinning = new ArchiveThinningSettings { Layer1 = { LayerEnabled = true, MinDeepnessInDays = 1, MaxDeepnessInDays = 30, RequiredFps = 1 } };
            config.ArchiveMaxHoleSizeForDeepnessCalculationInDays = 10;
            var drive = NewDrive("thin");
            SetUp(config, settings, drive);
            var archive = Start(drive, false);
            var task = archive.CreateArchiveTask(ArchiveTypes.Video, channel);
            var start = T0.AddDays(-3);
            for (var i = 0; i < 20; i++)
                Assert.True(task.TryArchiveFrame(RawFrameWrapper.CreateFromRawFrame(new RawH264IFrame(new ArchiveKeys.ChunkBytes(new byte[100])) { TimeStamp = start.AddMilliseconds(200 * i) })));
            Assert.True(archive.StopWorker(20000));

            var reloaded = Start(drive, false);
            var key = new ArchiveKey(ArchiveTypes.Video, MediaTypes.Video, channel);
            Func<double[]> read = () =>
            {
                using (var source = reloaded.GetEventReader(key))
                using (var stream = source.CreateReader(start.AddSeconds(0.1), Gardalor.NewArchive.SearchTypes.NearestIFrame))
                using (var reader = reloaded.CreateFrameReader(stream, key))
                    return reader.ReadRawFrames(new ArchiveCommon.ChunkRequest { Count = 30 }, out _).Select(c => (c.Chunk.TimeStamp - start).TotalSeconds).ToArray();
            };
            Assert.True(read().Length >= 20);
            Assert.True(Wait(() => read().Length < 20, 90000));
            Assert.Equal(new[] { 0.0, 1, 2, 3 }, read());
        }
    }
}
