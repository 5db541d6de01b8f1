/*
 * Represents a sound frame in MPEG audio format and connects it to a decoder through the base
 * class's registration. The constructor registers one handler under a route shared by all
 * instances. When called, the handler decodes Source with the supplied decoder and writes the
 * payload and audio parameters into the base fields.
 */
using Gardalor;
using Gardalor.Sound;
using Gardalor.Decoders.DecodingSystem;
using Gardalor.Decoders.Decoders.Video.Common;
using BufferContracts;

namespace FrameDecoding
{
    /// <summary>
    /// Sound frame in MPEG audio format.
    /// </summary>
    internal class MpegAudioSoundFrame : SoundFrame
    {
        /// <summary>
        /// Shared by every instance: the ColorDecoding key with two empty decoding lists.
        /// </summary>
        private static readonly DecodingRoute RouteForAllMpegDecodings
                = new DecodingRoute(
                    ColorDecodingKeys.ColorDecoding,
                    new FrameDecodings[]{}, 
                    new FrameDecodings[]{});

        public MpegAudioSoundFrame(UndecodedData p) : base(p)
        {
            RegisterDecoder(
                RouteForAllMpegDecodings,
                AudioDecoderReceiving);
        }

        public override FrameEncodingFormats EncodingFormat
        {
            get
            {
                return FrameEncodingFormats.MPEGAudio;
            }
        }

        private DecodeStatus AudioDecoderReceiving(DecoderBase decoder)
        {
            // The cast throws InvalidCastException if the handler receives any decoder other than
            // an MPEGAudioDecoder; a false result from Decode becomes Fail.
            if(!((MPEGAudioDecoder) decoder).Decode(
                Source,
                out DecodedPayload,
                out samplesRate,
                out bitsPerSample,
                out channels))
            {
                return DecodeStatus.Fail;
            }
            else
            {
                return DecodeStatus.Success;
            }
        }
    }
}
