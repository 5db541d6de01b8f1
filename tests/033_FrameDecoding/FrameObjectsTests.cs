using System;
using System.Linq;
using BufferContracts;
using FrameDecoding;
using Gardalor;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.Decoders.DecodingSystem;
using Gardalor.DecodingSystem;
using Gardalor.Frames.Video;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using Xunit;

namespace Tests.FrameDecoding
{
    public class FrameObjectsTests
    {
        internal class NoChannels : Gardalor.Config.IChannelsConfigReader
        {
            public System.Collections.Generic.IEnumerable<Gardalor.Config.SecChannel> SecChannels => new Gardalor.Config.SecChannel[0];
            public ServerCore.ChannelFullConfig FindChannelConfig(Guid channelId) => null;
        }

        [Fact]
        public void AnH264KeyFrameGetsItsDecoderFromThePoolAndDecodesToTheSubscribersPicture()
        {
            // a camera's key frame carries its parameter sets (what comes before the IDR picture) as init data
            byte[] stream = FrameSamples.H264(320, 240, "blue");
            int idr = 0;
            while (!(stream[idr] == 0 && stream[idr + 1] == 0 && stream[idr + 2] == 1 && (stream[idr + 3] & 0x1F) == 5))
                idr++;
            var raw = RawFrameWrapper.CreateFromRawFrame(new RawH264IFrame(ArrayConverter.CreateWithoutCopy(stream), stream.Take(idr).ToArray()));

            var pool = new DecoderPool(new FFmpegDecoderFactory(new CameraStreamsInfoList(), new SoftwareRendering()));
            FrameDecoderCore frame = DecoderPool.CreateFrame(raw, Guid.NewGuid(), DateTime.UtcNow);
            Assert.Equal(FrameEncodingFormats.H264_I, frame.EncodingFormat);
            var subscriber = new DecodingSubscriberParams { PostDecodingParameters = new VideoConvertorParameters { ScaledWidth = 160, ScaledHeight = 120 } };
            try {
                Assert.True(pool.TryDecodeFrame(Gardalor.IpDevices.ChannelStreamTypes.MainVideo, frame, Guid.NewGuid(), subscriber, new DecodingInfoProvider(new NoChannels())));
                // the decoding system asks each frame for what its subscribers need
                ((DecodedFrameBase)frame).PrimaryVideoType = VideoRequiredTypes.ImageBgrBuffer;
                Assert.Equal(DecodeStatus.Success, frame.DecodeFrame(FrameDecodings.Full));
                // the decoded picture at the stream's size (the subscriber's scaled copy is made from it)
                var bgr = (byte[])frame.GetDecodedData();
                Assert.Equal(320 * 240 * 3, bgr.Length);
                Assert.True(bgr[0] > 200 && bgr[2] < 40, "blue");
            }
            finally {
                pool.DisposeAllDecoders();
            }
        }

        [Fact]
        public void ARegionCutOrScaledFromADecodedPictureKeepsItsPixels()
        {
            // 16x8 BGR: the left half red, the right half blue
            var bgr = new byte[16 * 8 * 3];
            for (int i = 0; i < 16 * 8; i++)
                bgr[3 * i + ((i % 16) < 8 ? 2 : 0)] = 255;
            var picture = new EncodedFrame(16, 8, bgr, bgr.Length, 48, 0, DateTime.UtcNow, DateTime.UtcNow, Guid.NewGuid(), McPixelFormats.BGR, 16, 8,
                FrameEncodingFormats.BMP, VideoRequiredTypes.ImageBgrBuffer, VideoRequiredTypes.None);
            foreach (var part in new[] { BmpFrameDecoder.CropFrame(picture, new System.Windows.Int32Rect(8, 0, 8, 8)),
                                         BmpFrameDecoder.ScaleFrame(picture, new System.Windows.Int32Rect(8, 0, 8, 8), new System.Drawing.Size(16, 16)) }) {
                Assert.Equal(DecodeStatus.Success, part.DecodeFrame(FrameDecodings.Full));
                byte[] pixels = part.GetPixelData();
                Assert.Equal(part.GetWidth() * part.GetHeight() * 3, pixels.Length);
                for (int i = 0; i < pixels.Length; i += 3)
                    Assert.True(pixels[i] == 255 && pixels[i + 2] == 0, "blue at " + i / 3);
            }
        }

        [Fact]
        public void AFrameFromA24BitBitmapReportsThreeBytesPerPixelAndKeepsItsColour()
        {
            using (var bitmap = new System.Drawing.Bitmap(4, 2, System.Drawing.Imaging.PixelFormat.Format24bppRgb)) {
                for (int y = 0; y < 2; y++)
                    for (int x = 0; x < 4; x++)
                        bitmap.SetPixel(x, y, System.Drawing.Color.Red);
                BmpFrameDecoder frame = BmpFrameDecoder.FromBitmap(bitmap);
                Assert.Equal(DecodeStatus.Success, frame.DecodeFrame(FrameDecodings.Full));
                Assert.Equal(12, frame.GetStride());
                using (var copy = frame.ToBitmap())
                    Assert.Equal(System.Drawing.Color.Red.ToArgb(), copy.GetPixel(3, 1).ToArgb());
            }
        }
    }
}
