using System.Linq;
using FrameDecoding;
using Gardalor.Frames.Sound;
using Gardalor.IpDevices.OutputSoundCodecs;
using Gardalor.Util;
using Xunit;

namespace Tests.FrameDecoding
{
    public class SoundEncoderTests
    {
        /// <summary>16-bit little-endian PCM frame of one repeated sample value.</summary>
        private static RawPCMFrame Pcm(int frames, int rate, int channels, short value)
        {
            var data = new byte[frames * channels * 2];
            for (int i = 0; i < data.Length; i += 2) {
                data[i] = (byte) value;
                data[i + 1] = (byte) (value >> 8);
            }
            return new RawPCMFrame(ArrayConverter.CreateWithoutCopy(data), rate, 16, channels, GBitOrder.LittleEndian);
        }

        [Fact]
        public void EncodersFromTheFactoryResampleToEightKilohertzMonoAndCompress()
        {
            var factory = new SoundEncoderFactory();

            // G.711 A-law: silence is 0xD5, one byte per 8 kHz sample; 16 kHz stereo halves twice
            var alaw = factory.CreateFrom(new G711AOutputSoundCodec(0)).Encode(Pcm(320, 16000, 2, 0));
            Assert.IsType<RawG711AFrame>(Assert.Single(alaw));
            Assert.Equal(Enumerable.Repeat((byte) 0xD5, 160), alaw[0].UndecodedRefData.GetPixels());
            // the lowest sample is the loudest negative code, 0x2A
            Assert.Equal(new byte[] { 0x2A }, factory.CreateFrom(new G711AOutputSoundCodec(0)).Encode(Pcm(1, 8000, 1, short.MinValue))[0].UndecodedRefData.GetPixels());

            // G.711 mu-law: silence is 0xFF
            var ulaw = factory.CreateFrom(new G711UOutputSoundCodec(0)).Encode(Pcm(160, 8000, 1, 0));
            Assert.Equal(Enumerable.Repeat((byte) 0xFF, 160), Assert.IsType<RawG711UFrame>(Assert.Single(ulaw)).UndecodedRefData.GetPixels());

            // PCM out: 8 kHz, 16 bit, mono keeps the sample value
            var pcm = factory.CreateFrom(new PCMOutputSoundCodec(8000, 16, 1)).Encode(Pcm(320, 16000, 2, 1000));
            byte[] pcmBytes = Assert.IsType<RawPCMFrame>(Assert.Single(pcm)).UndecodedRefData.GetPixels();
            Assert.Equal(320, pcmBytes.Length);
            Assert.Equal(1000, (short) (pcmBytes[0] | (pcmBytes[1] << 8)));

            // IMA ADPCM: about four bits per sample
            var ima = factory.CreateFrom(new IMAOutputSoundCodec(0)).Encode(Pcm(320, 8000, 1, 1000));
            int imaLength = Assert.IsType<RawIMAFrame>(Assert.Single(ima)).UndecodedRefData.GetPixels().Length;
            Assert.InRange(imaLength, 150, 180);
        }

        [Fact]
        public void G726EncodesFourBitsPerSampleThatDecodeBackToTheSameSound()
        {
            // one second of a 440 Hz tone, 8 kHz 16-bit mono
            var pcm = new byte[16000];
            for (int i = 0; i < 8000; i++) {
                short v = (short) (8000 * System.Math.Sin(2 * System.Math.PI * 440 * i / 8000));
                pcm[2 * i] = (byte) v;
                pcm[2 * i + 1] = (byte) (v >> 8);
            }
            var encoder = new SoundEncoderFactory().CreateFrom(new G726OutputSoundCodec(32000, GBitOrder.LittleEndian));
            var frame = Assert.IsType<RawG726Frame>(Assert.Single(encoder.Encode(
                new RawPCMFrame(ArrayConverter.CreateWithoutCopy(pcm), 8000, 16, 1, GBitOrder.LittleEndian))));
            byte[] g726 = frame.UndecodedRefData.GetPixels();
            // whole codec frames of 2048 samples at 4 bits each; the rest waits for the next call
            Assert.Equal(3 * 2048 / 2, g726.Length);

            System.IntPtr decoder = SpeechDecoderNative.DecoderInit(global::Gardalor.Decoders.PlatformInvoke.GStandart.G726, 8000, 1, GBitOrder.LittleEndian);
            var pinned = System.Runtime.InteropServices.GCHandle.Alloc(g726, System.Runtime.InteropServices.GCHandleType.Pinned);
            try {
                Assert.Equal(0, SpeechDecoderNative.DecoderGetframe(decoder, pinned.AddrOfPinnedObject(), g726.Length, out System.IntPtr output, out int size));
                Assert.Equal(3 * 2048 * 2, size);
                var decoded = new byte[size];
                System.Runtime.InteropServices.Marshal.Copy(output, decoded, 0, size);
                double error = 0, signal = 0;
                for (int i = 1000; i < 6000; i++) {
                    short original = (short) (pcm[2 * i] | (pcm[2 * i + 1] << 8));
                    short back = (short) (decoded[2 * i] | (decoded[2 * i + 1] << 8));
                    error += (original - back) * (double) (original - back);
                    signal += original * (double) original;
                }
                Assert.True(signal / error > 100, "signal-to-noise " + signal / error);
            }
            finally {
                pinned.Free();
                SpeechDecoderNative.DecoderFinalize(decoder);
            }
        }

        [Fact]
        public void APortionSizeCutsTheOutputIntoWholePortionsAndKeepsTheRest()
        {
            var encoder = new SoundEncoderFactory().CreateFrom(new G711AOutputSoundCodec(100));
            Assert.Equal(100 * 1000 / 8000, encoder.GetPortionLengthMs());

            // 160 bytes out: one portion, 60 kept; 60 + 30 is not yet a portion; 90 + 160: two more
            Assert.Single(encoder.Encode(Pcm(160, 8000, 1, 0)));
            Assert.Null(encoder.Encode(Pcm(30, 8000, 1, 0)));
            var two = encoder.Encode(Pcm(160, 8000, 1, 0));
            Assert.Equal(2, two.Length);
            Assert.All(two, f => Assert.Equal(100, f.UndecodedRefData.GetPixels().Length));
        }
    }
}
