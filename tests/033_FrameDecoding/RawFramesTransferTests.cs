using System;
using System.Collections.Concurrent;
using System.Threading;
using FrameDecoding;
using Gardalor;
using Gardalor.Frames.Video;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using Xunit;
using FrameRef = global::Gardalor.RealTimeFrameProviding.FrameRef;

namespace Tests.FrameDecoding
{
    public class RawFramesTransferTests
    {
        class Queue : IQueueWriter<FrameRef>
        {
            public readonly BlockingCollection<FrameRef> Frames = new BlockingCollection<FrameRef>();
            public void Enqueue(FrameRef item) { Frames.Add(item); }
            public bool IsDisposed => false;
        }

        [Fact]
        public void RawFramesWrittenByTheClientReachTheServersQueueWithTheirDataAndIds()
        {
            var factory = new SharedMemoryFactory();
            Guid source = Guid.NewGuid(), providerId = Guid.NewGuid(), sequence = Guid.NewGuid();
            var provider = new SharedMemoryRawFramesProvider(source, providerId, 262144, factory, Contracts.ErrorReporter.GetLogger("test"));
            var queue = new Queue();
            provider.AttachFrameQueue(ChannelStreamTypes.MainVideo, Guid.NewGuid(), queue);
            var writer = new RawFrameWriter(providerId, 262144, 5, TimeSpan.FromSeconds(5), factory);
            try
            {
                byte[] h264 = FrameSamples.H264(320, 240);
                for (int i = 0; i < 3; i++)
                {
                    var wrapper = RawFrameWrapper.CreateFromRawFrame(new RawH264IFrame(ArrayConverter.CreateWithoutCopy(h264), new byte[] { 1, 2, (byte)i }));
                    wrapper.Id = new FrameId { SeqId = sequence, NumInSeq = i };
                    writer.WriteFrame(new FrameRef(wrapper, source), CancellationToken.None);
                }
                for (int i = 0; i < 3; i++)
                {
                    Assert.True(queue.Frames.TryTake(out FrameRef frame, 10000));
                    Assert.Equal(source, frame.SrcId);
                    Assert.Equal(i, frame.FrameWrapper.Id.NumInSeq);
                    Assert.Equal(sequence, frame.FrameWrapper.Id.SeqId);
                    Assert.Equal(FrameEncodingFormats.H264_I, frame.FrameWrapper.EncodingFormat);
                    Assert.Equal(h264, frame.FrameWrapper.UndecodedRefData.GetPixels());
                    Assert.Equal(new byte[] { 1, 2, (byte)i }, ((RawH264IFrame)frame.FrameWrapper.Frame).SpecInitData);
                }
            }
            finally
            {
                writer.Close();
                provider.Dispose();
            }
        }
    }
}
