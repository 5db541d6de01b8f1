/*
 * Decodes HEVC I-frames through the base class's codec decoding, with the same handler registered
 * for both the Full and the Partly route. Before each decode the handler passes the public
 * SourceBuffer field to EnsureInitialized together with the decoder, so SourceBuffer must be
 * assigned before decoding runs for its value to reach that call.
 */
using Gardalor;
using Gardalor.Decoders.DecodingSystem;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.Decoders.Frames;

namespace FrameDecoding
{
    class IFrameDecoder3 : FrameDecoderBase
    {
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

        public byte[] SourceBuffer;

        public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.HevcI;

        public IFrameDecoder3(BufferContracts.UndecodedData source) : base(source)
        {
            RegisterDecoder(DecodeRequirementsForFullDecoding, DecodeIFrame);
            RegisterDecoder(DecodeRequirementsForPartlyDecoding, DecodeIFrame);
        }

        DecodeStatus DecodeIFrame(DecoderBase decoder)
        {
            // A decoder of any other type returns Fail without EnsureInitialized being called.
            var iFrame = decoder as HevcDecoder;
            if (iFrame != null)
            {
                EnsureInitialized(iFrame, SourceBuffer);
                return DecodeCodecFrame(iFrame, VideoCodecFrameType.Iframe);
            }

            return DecodeStatus.Fail;
        }
    }
}
