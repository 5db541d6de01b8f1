/*
 * Decodes MPEG-4 still frames, always as key frames, through BufferedFrameDecoder.DecodeWithInput.
 * The route keyed by ColorDecoding decodes with an image and the route keyed by
 * DecodingDefaults.DefaultDecoding decodes without one, and both first make sure the decoder is
 * initialized with ReferenceBuffer.
 */
using Gardalor;
using Gardalor.Decoders.DecodingSystem;
using Gardalor.Decoders.Decoders.Video.Common;
using Gardalor.Util;

namespace FrameDecoding
{
    class StillFrameDecoder : BufferedFrameDecoder
    {
        /// <summary>
        /// The static routes read DefaultDecoding once, when this class's statics are initialized,
        /// while IsValid and GetDecodeStatus read it on every call.
        /// </summary>
        static readonly DecodingRoute DecodeRequirementsForFullDecoding =
            new DecodingRoute(
                ColorDecodingKeys.ColorDecoding,
                new[] { DecodingDefaults.DefaultDecoding },
                new[] { DecodingDefaults.DefaultDecoding }
            );

        static readonly DecodingRoute DecodeRequirementsForPartlyDecoding =
            new DecodingRoute(
                DecodingDefaults.DefaultDecoding,
                new FrameDecodings[0],
                new FrameDecodings[0]
            );

        public byte[] ReferenceBuffer;

        public override FrameTypes FrameType => FrameTypes.Video;
        public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.MPEG4_I;

        public override bool IsValid() => IsDecoded(DecodingDefaults.DefaultDecoding);

        public StillFrameDecoder(BufferContracts.UndecodedData source) : base(source)
        {
            RegisterDecoder(DecodeRequirementsForFullDecoding, DecodeWithVideoData);
            RegisterDecoder(DecodeRequirementsForPartlyDecoding, DecodeWithoutVideoData);
        }

        public override DecodeStatus GetDecodeStatus()
        {
            return DecodeFrame(DecodingDefaults.DefaultDecoding);
        }

        DecodeStatus DecodeWithVideoData(DecoderBase decoder)
        {
            // A direct cast, so a decoder that is not a VideoDecoderBase3 throws
            // InvalidCastException instead of returning Fail.
            var videoDecoder = (VideoDecoderBase3)decoder;
            EnsureDecoderInitialized(videoDecoder);
            return DecodeWithInput(videoDecoder, true, true);
        }

        DecodeStatus DecodeWithoutVideoData(DecoderBase decoder)
        {
            var videoDecoder = (VideoDecoderBase3)decoder;
            EnsureDecoderInitialized(videoDecoder);
            return DecodeWithInput(videoDecoder, true, false);
        }

        void EnsureDecoderInitialized(VideoDecoderBase3 decoder)
        {
            // Re-initializes when the decoder is not initialized or its init data differs from
            // ReferenceBuffer, so changing ReferenceBuffer between frames forces a new Init.
            if (!decoder.IsInitialized() || !EqualityHelper.AreBytesEquals(decoder.GetSpecInitData(), ReferenceBuffer))
            {
                decoder.Init(ReferenceBuffer);
            }
        }
    }
}
