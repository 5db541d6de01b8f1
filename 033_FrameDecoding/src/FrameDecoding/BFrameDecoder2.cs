/*
 * Decodes HEVC B-frames by passing an HevcDecoder to the base class's codec decoding as a B-frame.
 * The constructor registers the same handler for both the Full and the Partly route, so either
 * decoding level runs the same work and only the route description differs.
 */
using Gardalor;
using Gardalor.Decoders.DecodingSystem;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.Decoders.Frames;

namespace FrameDecoding
{
    class BFrameDecoder2 : FrameDecoderBase
    {
        /// <summary>
        /// The Full route names Partly in both of its arrays, while the Partly route below names
        /// nothing in either.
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

        public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.HevcB;

        public BFrameDecoder2(BufferContracts.UndecodedData source) : base(source)
        {
            RegisterDecoder(DecodeRequirementsForFullDecoding, DecodeBFrame);
            RegisterDecoder(DecodeRequirementsForPartlyDecoding, DecodeBFrame);
        }

        DecodeStatus DecodeBFrame(DecoderBase decoder)
        {
            var bFrame = decoder as HevcDecoder;
            if (bFrame != null)
            {
                return DecodeCodecFrame(bFrame, VideoCodecFrameType.Bframe);
            }

            // Any decoder that is not an HevcDecoder yields Fail rather than an exception.
            return DecodeStatus.Fail;
        }
    }
}
