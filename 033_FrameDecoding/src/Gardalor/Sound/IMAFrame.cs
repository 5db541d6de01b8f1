/*
 * Sound frame for IMA-encoded data that hands decoding to an IMADecoder along one route with no
 * dependencies.
 */
using Gardalor.Decoders.DecodingSystem;
using FrameDecoding;

namespace Gardalor.Sound
{
    internal class IMAFrame : SoundFrame
    {
        /// <summary>
        /// Built once by the static constructor and shared by every IMA frame.
        /// </summary>
        private static DecodingRoute fullDecDef;

        static IMAFrame ()
        {
            FrameDecodings[] deps = new FrameDecodings [] {};
            FrameDecodings[] wdeps = new FrameDecodings [] {};
            fullDecDef = new DecodingRoute (ColorDecodingKeys.ColorDecoding, deps, wdeps);
        }

        public IMAFrame(BufferContracts.UndecodedData undecodedData)
            : base(undecodedData)
        {
            RegisterDecoder (fullDecDef, new DecodeHandler (FullDecodeRoutine));
        }

        /// <summary>
        /// The bitrate is derived as rate*bits*channels/4; for example, 8000*16*1/4 = 32000.
        /// BitOrder is stored here and is left unset by the other constructor.
        /// </summary>
        public IMAFrame(BufferContracts.UndecodedData undecodedData, int samplesrate, int bitspersample, int channels,
                        Frames.Sound.GBitOrder bitOrder)
            : base(undecodedData, samplesrate, bitspersample, channels, samplesrate * bitspersample * channels / 4)
        {
            RegisterDecoder (fullDecDef, new DecodeHandler (FullDecodeRoutine));
            BitOrder = bitOrder;
        }

        public override FrameEncodingFormats EncodingFormat
        {
            get { return FrameEncodingFormats.IMA; }
        }

        /// <summary>
        /// The decoder must be an IMADecoder, or the cast throws; a false result from Decode is
        /// reported as Fail.
        /// </summary>
        private Decoders.Decoders.Video.Common.DecodeStatus FullDecodeRoutine (DecoderBase decoder)
        {
            if (((IMADecoder) decoder).Decode (Source, out DecodedPayload)) {
                return Decoders.Decoders.Video.Common.DecodeStatus.Success;
            }
            return Decoders.Decoders.Video.Common.DecodeStatus.Fail;
        }

        public Frames.Sound.GBitOrder BitOrder { get; set; }
    }
}
