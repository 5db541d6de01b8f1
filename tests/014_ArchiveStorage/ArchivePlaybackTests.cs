using System;
using System.Collections.Generic;
using System.Linq;
using ArchiveStorage;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Frames;
using Gardalor.Frames.Video;
using Gardalor.RealTimeFrameProviding;
using Xunit;
using ArchiveTypes = Gardalor.NewArchive.ArchiveTypes;

namespace Tests.ArchiveStorage
{
    public partial class ArchiveStorageTests
    {
        /// <summary>
        /// 026's playback session over a recorded interval (a key frame every second, P frames between):
        /// backward it steps key frames back to the start; fast forward with skipping plays key frames only;
        /// at speed 1 from a P frame the frames it depends on come first.
        /// </summary>
        [Fact]
        public void PlaysARecordedIntervalBackwardAndFastForwardByKeyFrames()
        {
            var drive = NewDrive("play");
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
            Assert.True(archive.StopWorker(20000));
            var reloaded = Start(drive, false);

            Assert.Equal(new[] { 3.0, 2, 1, 0 }, Play(reloaded, false, 3.1, 1.0));
            Assert.Equal(new[] { 0.0, 1, 2, 3 }, Play(reloaded, true, 0.7, 8.0));
            Assert.Equal(Enumerable.Range(0, 20).Select(i => i * 0.2), Play(reloaded, true, 0.7, 1.0), new Near());
        }

        /// <summary>The seconds (from T0) of the frames a playback session sends, to its end notice.</summary>
        private double[] Play(ArchiveManager archive, bool forward, double from, double speed)
        {
            var played = new global::ArchiveFrameReaders.ArchiveJobContext(100);
            new global::ArchiveFrameReaders.ArchiveFramesReceiver(new ArchiveFramesReceiverParams(Guid.NewGuid(), channel, new FrameLink(channel, T0.AddSeconds(from), null),
                    null, Guid.NewGuid(), forward, speed, true, false, false, false, Gardalor.NewArchive.SearchTypes.Nearest, true), played, 8,
                new global::ArchiveFrameReaders.ArchiveSource(new m7PtxAxH3O98Jrwsbct.ArchiveAccessor(new ArchivePlaybackIndex(archive))),
                ArchiveChannelType.Schedule).Start();
            Assert.True(played.WaitFinished(20000));
            var messages = new List<global::ArchiveFrameReaders.ArchiveStatusMessage>();
            while (played.TryDequeueResult(out var message))
                messages.Add(message);
            Assert.True(messages.Last().IsEnd);
            return messages.Where(m => m.Frames != null).SelectMany(m => m.Frames.FrameWithDepends).Select(f => (f.TimeStamp - T0).TotalSeconds).ToArray();
        }

        private class Near : IEqualityComparer<double>
        {
            public bool Equals(double x, double y) => Math.Abs(x - y) < 0.001;
            public int GetHashCode(double obj) => 0;
        }
    }
}
