/*
 * Sound frame for MS ADPCM data that decodes through an MSADPCMDecoder along one route with no
 * dependencies.
 */
using Gardalor.Decoders.DecodingSystem;
using FrameDecoding;

namespace Gardalor.Sound
{
    internal class MSADPCMFrame : SoundFrame
    {
        private static DecodingRoute fullDecDef;

        static MSADPCMFrame ()
        {
            FrameDecodings[] deps = new FrameDecodings [] {};
            FrameDecodings[] wdeps = new FrameDecodings [] {};
            fullDecDef = new DecodingRoute (ColorDecodingKeys.ColorDecoding, deps, wdeps);
        }

        public MSADPCMFrame(BufferContracts.UndecodedData undecodedData)
            : base(undecodedData)
        {
            RegisterDecoder (fullDecDef, new DecodeHandler (FullDecodeRoutine));
        }

        /// <summary>
        /// bitsPerSample defaults to 16, and the bitrate is derived as rate*bits*channels/4, so
        /// 8000 Hz mono gives 32000.
        /// </summary>
        public MSADPCMFrame(BufferContracts.UndecodedData undecodedData, int samplesrate, int channels, int bitsPerSample = 16)
            : base(undecodedData, samplesrate, bitsPerSample, channels, samplesrate * bitsPerSample * channels / 4)
        {
            RegisterDecoder (fullDecDef, new DecodeHandler (FullDecodeRoutine));
        }

        public override FrameEncodingFormats EncodingFormat
        {
            get { return FrameEncodingFormats.MSADPCM; }
        }

        /// <summary>
        /// Passes the stored rate and channel count to the decoder; with the one-argument
        /// constructor both are still 0.
        /// </summary>
        private Decoders.Decoders.Video.Common.DecodeStatus FullDecodeRoutine (DecoderBase decoder)
        {
            if (((MSADPCMDecoder) decoder).Decode (samplesRate, channels, Source, out DecodedPayload)) {
                return Decoders.Decoders.Video.Common.DecodeStatus.Success;
            }
            return Decoders.Decoders.Video.Common.DecodeStatus.Fail;
        }
    }
}
