using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using BufferContracts;
using Contracts;
using FrameDecoding;
using Gardalor;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.Decoders.Frames;
using Gardalor.DecodingSystem;
using Gardalor.Frames.Video;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using Xunit;
using FrameRef = global::Gardalor.RealTimeFrameProviding.FrameRef;

namespace Tests.FrameDecoding
{
    public class DecodingServerTests
    {
        class NoProviders : IRawFramesProviderSource
        {
            public IRawFramesProvider GetProvider(Guid sourceId) => null;
        }

        [Fact]
        public void AClientAttachesSendsH264FramesThroughTheEngineAndReadsBackDecodedPicturesOfItsSize()
        {
            IServer server = new FrameDecodingServerFactory(new ChannelFrameFactory(
                new FFmpegDecoderFactory(new CameraStreamsInfoList(), new SoftwareRendering()), new FrameObjectsTests.NoChannels())).CreateServer(new NoProviders());
            var client = new DecodingSubscriptionManager2(ErrorReporter.GetLogger("test"));
            try
            {
                var subscriber = new DecoderSubscriber(Guid.NewGuid(), VideoRequiredTypes.ImageBgrBuffer);
                subscriber.Parameters.PostDecodingParameters = new VideoConvertorParameters { ScaledWidth = 160, ScaledHeight = 120 };
                Guid channel = Guid.NewGuid();
                var subscription = new SubscriptionParameters(ChannelStreamTypes.MainVideo, channel, global::Gardalor.Config.RotationModes.None, subscriber);
                ReaderBatch batch = null;
                // the server opens its command channel on a background task
                var clock = Stopwatch.StartNew();
                while (!client.TryAddSubscribers(new[] { subscription }, out batch) && clock.ElapsedMilliseconds < 20000)
                    Thread.Sleep(200);
                Assert.NotNull(batch);
                Assert.NotNull(batch.GetWriter());
                DecodedFrameReader reader = batch.GetReaders()[subscriber];

                // key frames as a camera gives them: the parameter sets (before the IDR picture) are the init data
                var frames = new[] { "red", "blue" }.Select(color => {
                    byte[] stream = FrameSamples.H264(320, 240, color);
                    int idr = 0;
                    while (!(stream[idr] == 0 && stream[idr + 1] == 0 && stream[idr + 2] == 1 && (stream[idr + 3] & 0x1F) == 5))
                        idr++;
                    return RawFrameWrapper.CreateFromRawFrame(new RawH264IFrame(ArrayConverter.CreateWithoutCopy(stream), stream.Take(idr).ToArray()));
                }).ToArray();
                for (int i = 0; i < frames.Length; i++)
                {
                    frames[i].Id = new FrameId { SeqId = Guid.NewGuid(), NumInSeq = i };
                    batch.GetWriter().WriteFrame(new FrameRef(frames[i], channel), CancellationToken.None);
                    DecodedFrameResult result = default(DecodedFrameResult);
                    clock.Restart();
                    // the engine reports BufferUnderflow while its queue waits for the frame
                    while ((!reader.TryRead(out result) || result.GetStatus() == DecodedFrameStatus.BufferUnderflow) && clock.ElapsedMilliseconds < 20000)
                        Thread.Sleep(20);
                    Assert.Equal(DecodedFrameStatus.Success, result.GetStatus());
                    var picture = Assert.IsAssignableFrom<DecodedVideoFrame>(result.Frame);
                    Assert.Equal(160, picture.Width());
                    Assert.Equal(120, picture.Height());
                    byte[] bgr = picture.Data();
                    Assert.Equal(160 * 120 * 3, bgr.Length);
                    if (i == 0)
                        Assert.True(bgr[0] < 40 && bgr[2] > 200, "red");
                    else
                        Assert.True(bgr[0] > 200 && bgr[2] < 40, "blue");
                }
                Assert.True(client.TryDeleteSubscribers(new[] { subscription }));
                reader.CloseReader();
            }
            finally
            {
                client.Dispose();
                ((IDisposable)server).Dispose();
            }
        }
    }
}
