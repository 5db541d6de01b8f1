/*
 * Decodes HEVC P-frames: one handler, registered for both the Full and the Partly route, passes an
 * HevcDecoder to the base class's codec decoding as a P-frame and returns Fail for any other
 * decoder type.
 */
using Gardalor;
using Gardalor.Decoders.DecodingSystem;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.Decoders.Frames;

namespace FrameDecoding
{
    class PFrameDecoder : FrameDecoderBase
    {
        /// <summary>
        /// The Full route names Partly in both arrays, while the Partly route names none.
        /// </summary>
        static readonly DecodingRoute DecodeRequirementsForFullDecoding =
            new DecodingRoute(
                FrameDecodings.Full,
                new[] { FrameDecodings.Partly },
                new[] { FrameDecodings.Partly }
            );

        static readonly DecodingRoute DecodeRequirementsForPartlyDecoding =
            new DecodingRoute(
                FrameDecodings.Partly,
                new FrameDecodings[0],
                new FrameDecodings[0]
            );

        public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.HevcP;

        public PFrameDecoder(BufferContracts.UndecodedData source) : base(source)
        {
            RegisterDecoder(DecodeRequirementsForFullDecoding, DecodePFrame);
            RegisterDecoder(DecodeRequirementsForPartlyDecoding, DecodePFrame);
        }

        DecodeStatus DecodePFrame(DecoderBase decoder)
        {
            var pFrame = decoder as HevcDecoder;
            if (pFrame != null)
            {
                return DecodeCodecFrame(pFrame, VideoCodecFrameType.Pframe);
            }

            return DecodeStatus.Fail;
        }
    }
}
