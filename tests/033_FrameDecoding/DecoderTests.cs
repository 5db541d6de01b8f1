using System.Linq;
using BufferContracts;
using FrameDecoding;
using Gardalor;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.Decoders.Frames;
using Xunit;

namespace Tests.FrameDecoding
{
    public class DecoderTests
    {
        private static DecodeStatus Decode(object decoder, byte[] data, FrameSize target, ref VideoConversionRequest request)
        {
            var frame = new EncodedVideoFrame(new UndecodedData(data), VideoCodecFrameType.Iframe);
            var parameters = new VideoDecodingParams(target, VideoRequiredTypes.ImageBgrBuffer);
            return decoder is VideoDecoderBase2 h26x
                ? h26x.Decode_A(frame, parameters, ref request)
                : ((FfmpegLockedDecoder) decoder).DecodeFrame(frame, parameters, ref request);
        }

        [Fact]
        public void H264HevcMpeg4AndMjpegFramesDecodeToBgrPicturesOfTheAskedSize()
        {
            using (var hevc = new HevcDecoder(McPixelFormats.BGR, IppScaleQuality.ippCubic, FrameSize.Empty)) {
                Assert.Equal(0, hevc.Init(new byte[3]));
                var picture = new VideoConversionRequest();
                Assert.Equal(DecodeStatus.Success, Decode(hevc, FrameSamples.Hevc(320, 240, "lime"), new FrameSize(160, 120), ref picture));
                Assert.Equal(new FrameSize(160, 120), picture.Target);
                Assert.True(picture.SourceBuffer[1] > 200 && picture.SourceBuffer[2] < 40);
            }

            // MPEG-4: the stream's VOL header is the decoder's init data, as a camera's MPEG-4 key frame carries it
            using (var mpeg4 = new FfmpegVariantDecoder(McPixelFormats.BGR, IppScaleQuality.ippCubic, FrameSize.Empty)) {
                byte[] data = FrameSamples.Mpeg4(352, 288, "yellow");
                int vop = 0;
                while (!(data[vop] == 0 && data[vop + 1] == 0 && data[vop + 2] == 1 && data[vop + 3] == 0xB6))
                    vop++;
                Assert.Equal(0, mpeg4.Init(data.Take(vop).ToArray()));
                var picture = new VideoConversionRequest();
                var frame = new EncodedVideoFrame(new UndecodedData(data), VideoCodecFrameType.Iframe);
                Assert.Equal(DecodeStatus.Success, mpeg4.DecodeWithPrimary(frame, new VideoDecodingParams(new FrameSize(176, 144), VideoRequiredTypes.ImageBgrBuffer), ref picture));
                Assert.Equal(new FrameSize(176, 144), picture.Target);
                // yellow: green and red high, blue low
                Assert.True(picture.SourceBuffer[0] < 40 && picture.SourceBuffer[1] > 200 && picture.SourceBuffer[2] > 200);
            }

            using (var h264 = new FfmpegH264Decoder(McPixelFormats.BGR, IppScaleQuality.ippCubic, FrameSize.Empty))
            using (var mjpeg = new FfmpegLockedDecoder(McPixelFormats.BGR, IppScaleQuality.ippCubic, FrameSize.Empty)) {
                Assert.Equal(0, h264.Init(new byte[3]));
                Assert.True(h264.IsInitialized());

                var request = new VideoConversionRequest();
                Assert.Equal(DecodeStatus.Success, Decode(h264, FrameSamples.H264(320, 240), FrameSize.Flex, ref request));
                Assert.Equal(new FrameSize(320, 240), request.Source);
                Assert.Equal(new FrameSize(320, 240), request.Target);
                Assert.Equal(McPixelFormats.BGR, request.SourceFormat);
                Assert.True(request.RequiredTypes.HasFlag(VideoRequiredTypes.ImageBgrBuffer));
                Assert.Equal(320 * 240 * 3, request.SourceBuffer.Length);
                // a red picture: blue and green low, red high (BGR order)
                Assert.True(request.SourceBuffer[0] < 40 && request.SourceBuffer[1] < 40 && request.SourceBuffer[2] > 200);

                // a target size makes the decoder scale; the original size is still reported
                var scaled = new VideoConversionRequest();
                Assert.Equal(DecodeStatus.Success, Decode(mjpeg, FrameSamples.Mjpeg(352, 288, "blue"), new FrameSize(176, 144), ref scaled));
                Assert.Equal(new FrameSize(352, 288), scaled.Source);
                Assert.Equal(new FrameSize(176, 144), scaled.Target);
                Assert.Equal(176 * 144 * 3, scaled.SourceBuffer.Length);
                Assert.True(scaled.SourceBuffer[0] > 200 && scaled.SourceBuffer[2] < 40);
            }
        }

        [Fact]
        public void TheBlockBufferIsYuv420AlignedToEightPixelBlocks()
        {
            using (var h264 = new FfmpegH264Decoder(McPixelFormats.BGR, IppScaleQuality.ippCubic, FrameSize.Empty)) {
                h264.Init(new byte[3]);
                var frame = new EncodedVideoFrame(new UndecodedData(FrameSamples.H264(318, 238, "white")), VideoCodecFrameType.Iframe);
                var request = new VideoConversionRequest();
                Assert.Equal(DecodeStatus.Success, h264.Decode_A(frame, new VideoDecodingParams(FrameSize.Flex, VideoRequiredTypes.Image8X8Buffer), ref request));

                Assert.True(request.RequiredTypes.HasFlag(VideoRequiredTypes.Image8X8Buffer));
                Assert.Equal(McPixelFormats.YUV420, request.TargetFormat);
                Assert.Equal(320, request.Width);
                Assert.Equal(240, request.Height);
                Assert.Equal(320 * 240 * 3 / 2, request.TargetBuffer.Length);
                // the picture's own luma rows are copied in (white), the padding columns stay empty
                Assert.True(request.TargetBuffer[317] > 230);
                Assert.Equal(0, request.TargetBuffer[318]);
            }
        }

        [Fact]
        public void BadDataFailsAndAReleasedDecoderCopiesNothing()
        {
            using (var mjpeg = new FfmpegLockedDecoder(McPixelFormats.BGR24, IppScaleQuality.ippCubic, FrameSize.Empty)) {
                var request = new VideoConversionRequest();
                Assert.Equal(DecodeStatus.Fail, Decode(mjpeg, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }, FrameSize.Flex, ref request));
                Assert.Null(request.SourceBuffer);

                byte[] buffer = null;
                int length = -1;
                mjpeg.FreeUnmanaged();
                Assert.False(mjpeg.TryDecodeFrame(ref buffer, ref length, FrameSize.Flex));
                Assert.Equal(0, length);
            }
        }
    }
}
