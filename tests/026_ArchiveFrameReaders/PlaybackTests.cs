using System;
using System.Collections.Generic;
using System.Linq;
using ArchiveFrameReaders;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Frames;
using Gardalor.Frames.Sound;
using Gardalor.Frames.Video;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using m7PtxAxH3O98Jrwsbct;
using Xunit;

namespace Tests.ArchiveFrameReaders
{
    public class PlaybackTests
    {
        private static readonly Guid Channel = Guid.NewGuid();
        private static readonly DateTime T0 = new DateTime(2026, 1, 1, 10, 0, 0, DateTimeKind.Utc);

        private static RawFrameWrapper Frame(RawFrame frame, int second)
        {
            frame.TimeStamp = T0.AddSeconds(second);
            return RawFrameWrapper.CreateFromRawFrame(frame);
        }

        private static ArchiveIndexReader Archive()
        {
            var frames = new List<RawFrameWrapper>
            {
                Frame(new RawH264IFrame(), 0), Frame(new RawH264PFrame(), 1), Frame(new RawG711UFrame(), 1),
                Frame(new RawH264PFrame(), 2), Frame(new RawH264IFrame(), 3), Frame(new RawH264PFrame(), 4),
            };
            return new ArchiveIndexReader(new Dictionary<Guid, IEnumerable<RawFrameWrapper>> { { Channel, frames } });
        }

        [Fact]
        public void PlaysVideoForwardFromAMomentWithTheFramesItDependsOnThenEnds()
        {
            var link = new FrameLink(Channel, T0.AddSeconds(1), null);
            var request = new ArchiveFramesReceiverParams(Guid.NewGuid(), Channel, link, null, Guid.NewGuid(), true,
                1.0, false, false, false, false, SearchTypes.Nearest, true);
            var output = new ArchiveJobContext(100);
            var receiver = new ArchiveFramesReceiver(request, output, 8, new ArchiveSource(Archive()), ArchiveChannelType.Schedule);

            receiver.Start();
            Assert.True(output.WaitFinished(20000));

            var messages = new List<ArchiveStatusMessage>();
            while (output.TryDequeueResult(out var message))
                messages.Add(message);
            var batches = messages.Where(m => m.Frames != null)
                .Select(m => string.Join(",", m.Frames.FrameWithDepends.Select(f => f.EncodingFormat + "@" + (f.TimeStamp - T0).TotalSeconds)))
                .ToArray();
            Assert.Equal(new[] { "H264_I@0,H264_P@1", "H264_P@2", "H264_I@3", "H264_P@4" }, batches);
            Assert.True(messages.Last().IsEnd);
            Assert.Equal(T0.AddSeconds(4), messages[messages.Count - 2].LastLink.Timestmp);
        }

        [Fact]
        public void FactoryNeedsExactlyOneSource()
        {
            var link = new FrameLink(Channel, T0, null);
            Assert.IsType<FramesArchiveReader>(ArchiveReaderFactory.CreateReader(new ArchiveSource(Archive()), FrameTypes.Video,
                Channel, link, true, ArchiveTypes.Main, SearchTypes.Nearest));
            Assert.Throws<ArchiveException>(() => ArchiveReaderFactory.CreateReader(new ArchiveSource((ArchiveIndexReader)null),
                FrameTypes.Video, Channel, link, true, ArchiveTypes.Main, SearchTypes.Nearest));
        }
    }
}
