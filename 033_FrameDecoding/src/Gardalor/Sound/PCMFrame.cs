/*
 * Sound frame for raw PCM, where decoding copies the payload out and reorders bytes only when the
 * data is marked little-endian.
 */
using Gardalor.Decoders.DecodingSystem;
using FrameDecoding;
using Contracts;

namespace Gardalor.Sound
{
    public class PCMFrame : SoundFrame
    {
        private static DecodingRoute fullDecDef;
        public Frames.Sound.GBitOrder BitOrder { get; set; }

        static PCMFrame ()
        {
            FrameDecodings[] deps = new FrameDecodings [] {};
            FrameDecodings[] wdeps = new FrameDecodings [] {};
            fullDecDef = new DecodingRoute (ColorDecodingKeys.ColorDecoding, deps, wdeps);
        }

        public PCMFrame(BufferContracts.UndecodedData undecodedData)
            : base(undecodedData)
        {
            RegisterDecoder (fullDecDef, new DecodeHandler (FullDecodeRoutine));
        }

        /// <summary>
        /// The bitrate here is rate*bits*channels with no divisor; for example, 8000*16*1 = 128000.
        /// </summary>
        public PCMFrame(BufferContracts.UndecodedData undecodedData, int rate, int bits, int channels,
                        Frames.Sound.GBitOrder bitOrder)
            : base(undecodedData, rate, bits, channels, rate * bits * channels)
        {
            BitOrder = bitOrder;
            RegisterDecoder (fullDecDef, new DecodeHandler (FullDecodeRoutine));
        }

        public override FrameEncodingFormats EncodingFormat
        {
            get { return FrameEncodingFormats.PCM; }
        }

        /// <summary>
        /// The decoder argument is not used; the result is built straight from Source.
        /// </summary>
        private Decoders.Decoders.Video.Common.DecodeStatus FullDecodeRoutine (DecoderBase decoder)
        {
            DecodedPayload = Gardalor.Util.ArrayConverter.ToPayload (Source);

            // Only 16-bit little-endian data is reordered; 8-bit data and all other bit orders
            // pass through unchanged.
            if (BitOrder == Frames.Sound.GBitOrder.LittleEndian && bitsPerSample == 16) {
                ConvertSamplesToLittleEndianFormat ((byte []) DecodedPayload);
            }

            return Decoders.Decoders.Video.Common.DecodeStatus.Success;
        }

        /// <summary>
        /// Swaps each adjacent byte pair in place. For a 5-byte array the pairs at 0-1 and 2-3 are
        /// swapped and the last byte is left as it is.
        /// </summary>
        public static void ConvertSamplesToLittleEndianFormat (byte[] bytes)
        {
            for (int i = 0; i <= bytes.Length - 2; i += 2) {
                byte value = bytes [i];
                bytes [i] = bytes [i + 1];
                bytes [i + 1] = value;
            }
        }
    }
}
