using System;
using FrameDecoding;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.Frames.Sound;
using Gardalor.IpDevices.OutputSoundCodecs;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Sound;
using Gardalor.Util;
using Xunit;

namespace Tests.FrameDecoding
{
    public class SoundDecodingTests
    {
        /// <summary>Decodes a sound frame the way the decoding system does: the frame factory, a decoder on its step, DecodeFrame.</summary>
        private static short[] Decode(RawSoundFrame raw, SoundDecoder decoder)
        {
            var frame = (SoundFrame)SoundFrameFactory.CreateFrame(RawFrameWrapper.CreateFromRawFrame(raw), Guid.NewGuid(), DateTime.UtcNow);
            decoder.Initialize();
            Assert.True(frame.SetDecodeContext(ColorDecodingKeys.ColorDecoding, decoder));
            Assert.Equal(DecodeStatus.Success, frame.DecodeFrame(ColorDecodingKeys.ColorDecoding));
            var bytes = (byte[])frame.GetDecodedData();
            var samples = new short[bytes.Length / 2];
            Buffer.BlockCopy(bytes, 0, samples, 0, bytes.Length);
            return samples;
        }

        [Fact]
        public void G711AAndImaFramesFromThePartsEncodersDecodeBackToTheTone()
        {
            // half a second of a 440 Hz tone, 8 kHz 16-bit mono
            var pcm = new byte[8000];
            for (int i = 0; i < 4000; i++) {
                short v = (short)(8000 * Math.Sin(2 * Math.PI * 440 * i / 8000));
                pcm[2 * i] = (byte)v;
                pcm[2 * i + 1] = (byte)(v >> 8);
            }
            var factory = new SoundEncoderFactory();
            foreach (var codec in new OutputSoundCodec[] { new G711AOutputSoundCodec(0), new IMAOutputSoundCodec(0) }) {
                RawSoundFrame raw = Assert.Single(factory.CreateFrom(codec).Encode(
                    new RawPCMFrame(ArrayConverter.CreateWithoutCopy((byte[])pcm.Clone()), 8000, 16, 1, GBitOrder.LittleEndian)));
                short[] back = raw is RawG711AFrame
                    ? Decode(raw, new G711ADecoder(new GFormat(8000, 64000)))
                    : Decode(raw, new IMADecoder(new IMAFormat(1, ((RawIMAFrame)raw).BitOrder)));
                Assert.InRange(back.Length, 3900, 4000);
                double error = 0, signal = 0;
                for (int i = 500; i < 3500; i++) {
                    short original = (short)(pcm[2 * i] | (pcm[2 * i + 1] << 8));
                    error += (original - back[i]) * (double)(original - back[i]);
                    signal += original * (double)original;
                }
                Assert.True(signal / error > 50, codec.GetType().Name + " signal-to-noise " + signal / error);
            }
        }
    }
}
