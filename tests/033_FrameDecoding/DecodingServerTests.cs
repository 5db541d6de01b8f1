using System;
using System.Collections.Generic;
using System.Diagnostics;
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
        /// <summary>
        /// The decoding engine (ChannelFrameFactory and its chain) does not build yet: this one decodes
        /// each raw frame with the part's FFmpeg decoders and hands the picture to the subscriber.
        /// </summary>
        class DecodeEachFrame : FrameDecodingService, IQueueWriter<FrameRef>
        {
            readonly List<global::FrameDecoding.DecodedAsyncDistributor> distributors = new List<global::FrameDecoding.DecodedAsyncDistributor>();

            public Contracts.DecodedAsyncDistributor OpenRotatedStream(IRawFramesProvider provider, ChannelStreamTypes streamType, DecoderSubscriber subscriber)
            {
                var distributor = new global::FrameDecoding.DecodedAsyncDistributor(1);
                lock (distributors) distributors.Add(distributor);
                provider.AttachFrameQueue(streamType, Guid.NewGuid(), this);
                return distributor;
            }

            public void Enqueue(FrameRef frame)
            {
                RawFrameWrapper raw = frame.FrameWrapper;
                var encoded = new EncodedVideoFrame(new UndecodedData(raw.UndecodedRefData.GetPixels()), VideoCodecFrameType.Iframe);
                var request = new VideoConversionRequest();
                var parameters = new VideoDecodingParams(FrameSize.Flex, VideoRequiredTypes.ImageBgrBuffer);
                DecodeStatus status;
                if (raw.EncodingFormat == FrameEncodingFormats.MJPEG)
                    using (var mjpeg = new FfmpegLockedDecoder(McPixelFormats.BGR, IppScaleQuality.ippCubic, FrameSize.Empty))
                        status = mjpeg.DecodeFrame(encoded, parameters, ref request);
                else
                    using (var h264 = new FfmpegH264Decoder(McPixelFormats.BGR, IppScaleQuality.ippCubic, FrameSize.Empty)) {
                        h264.Init(new byte[3]);
                        status = h264.Decode_A(encoded, parameters, ref request);
                    }
                Assert.Equal(DecodeStatus.Success, status);
                var picture = new EncodedFrame(request.Source.Width, request.Source.Height, request.SourceBuffer, request.SourceBuffer.Length, request.Source.Width * 3, 0,
                    raw.TimeStamp, DateTime.UtcNow, frame.SrcId, McPixelFormats.BGR, request.Source.Width, request.Source.Height, raw.EncodingFormat, VideoRequiredTypes.ImageBgrBuffer, VideoRequiredTypes.None);
                lock (distributors)
                    foreach (var distributor in distributors)
                        distributor.OnFrameReceived(DecodedFrameStatus.Success, picture);
            }

            public bool IsDisposed => false;
        }

        class NoProviders : IRawFramesProviderSource
        {
            public IRawFramesProvider GetProvider(Guid sourceId) => null;
        }

        [Fact]
        public void AClientAttachesSendsH264AndMjpegFramesAndReadsBackDecodedPicturesOfItsSize()
        {
            IServer server = new FrameDecodingServerFactory(new DecodeEachFrame()).CreateServer(new NoProviders());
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

                var frames = new[] {
                    RawFrameWrapper.CreateFromRawFrame(new RawH264IFrame(ArrayConverter.CreateWithoutCopy(FrameSamples.H264(320, 240, "red")))),
                    RawFrameWrapper.CreateFromRawFrame(new RawMJPEGFrame(ArrayConverter.CreateWithoutCopy(FrameSamples.Mjpeg(352, 288, "blue")))),
                };
                for (int i = 0; i < frames.Length; i++)
                {
                    frames[i].Id = new FrameId { SeqId = Guid.NewGuid(), NumInSeq = i };
                    batch.GetWriter().WriteFrame(new FrameRef(frames[i], channel), CancellationToken.None);
                    DecodedFrameResult result = default(DecodedFrameResult);
                    clock.Restart();
                    while (!reader.TryRead(out result) && clock.ElapsedMilliseconds < 20000)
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
