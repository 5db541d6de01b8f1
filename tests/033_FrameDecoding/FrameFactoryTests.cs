using System;
using System.Linq;
using Contracts;
using FrameDecoding;
using Gardalor;
using Gardalor.Frames.Sound;
using Gardalor.Frames.Video;
using Gardalor.IpDevices.OutputSoundCodecs;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using ImageMath;
using Xunit;
using FrameRef = global::Gardalor.RealTimeFrameProviding.FrameRef;

namespace Tests.FrameDecoding
{
    public class FrameFactoryTests
    {
        static FrameRef Ref(RawFrameWrapper frame)
        {
            frame.Id = new FrameId { SeqId = Guid.NewGuid(), NumInSeq = 0 };
            frame.TimeStamp = DateTime.UtcNow;
            return new FrameRef(frame, Guid.NewGuid());
        }

        /// <summary>G.711 mu-law to a 16-bit sample.</summary>
        static short MuLaw(byte code)
        {
            int b = ~code & 0xFF;
            int magnitude = (((b & 0x0F) << 3) + 0x84) << ((b & 0x70) >> 4);
            return (short)((b & 0x80) != 0 ? 0x84 - magnitude : magnitude - 0x84);
        }

        [Fact]
        public void TheFactoryMakesRawFramesByFormatAndItsTranscoderGivesTheSoundAsG711U()
        {
            var factory = new ChannelFrameFactory(new FFmpegDecoderFactory(new CameraStreamsInfoList(), new SoftwareRendering()), new FrameObjectsTests.NoChannels());

            // raw frames by type and format; formats of the other type are refused
            byte[] h264 = FrameSamples.H264(320, 240, "blue");
            RawFrameWrapper video = factory.CreateRawFrame(FrameTypes.Video, FrameEncodingFormats.H264_I, new PinnedBuffer<byte>(h264));
            Assert.IsType<RawH264IFrame>(video.Frame);
            Assert.Equal(h264, video.Frame.UndecodedRefData.GetPixels());
            Assert.IsType<RawG711AFrame>(factory.CreateRawFrame(FrameTypes.Audio, FrameEncodingFormats.G711A, new PinnedBuffer<byte>(new byte[160])).Frame);
            Assert.Throws<global::ArchiveFrameReaders.ArchiveException>(() => factory.CreateRawFrame(FrameTypes.Video, FrameEncodingFormats.PCM, new PinnedBuffer<byte>(h264)));
            Assert.Throws<global::ArchiveFrameReaders.ArchiveException>(() => factory.CreateRawFrame(FrameTypes.Audio, FrameEncodingFormats.MJPEG, new PinnedBuffer<byte>(h264)));

            // the transcoder decodes a G.711 A-law frame and gives the same sound as G.711 mu-law
            var pcm = new byte[8000];
            for (int i = 0; i < 4000; i++) {
                short v = (short)(8000 * Math.Sin(2 * Math.PI * 440 * i / 8000));
                pcm[2 * i] = (byte)v;
                pcm[2 * i + 1] = (byte)(v >> 8);
            }
            RawSoundFrame alaw = Assert.Single(new SoundEncoderFactory().CreateFrom(new G711AOutputSoundCodec(0)).Encode(
                new RawPCMFrame(ArrayConverter.CreateWithoutCopy(pcm), 8000, 16, 1, GBitOrder.LittleEndian)));
            using (TranscoderBase transcoder = factory.CreateChannelReader()) {
                BufferContracts.UndecodedData ulaw = transcoder.ReadG711Frame(Ref(RawFrameWrapper.CreateFromRawFrame(alaw)));
                Assert.NotNull(ulaw);
                Assert.Equal(0, ulaw.Length % RawG711UFrame.Granularity());
                Assert.InRange(ulaw.Length, 4000 - RawG711UFrame.Granularity(), 4000);
                double error = 0, signal = 0;
                for (int i = 500; i < 3500; i++) {
                    short original = (short)(pcm[2 * i] | (pcm[2 * i + 1] << 8));
                    error += (original - MuLaw(ulaw[i])) * (double)(original - MuLaw(ulaw[i]));
                    signal += original * (double)original;
                }
                Assert.True(signal / error > 50, "signal-to-noise " + signal / error);
            }
        }
    }
}
