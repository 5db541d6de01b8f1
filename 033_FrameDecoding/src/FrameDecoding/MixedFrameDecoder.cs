/*
 * Decodes an MPEG-4 P picture frame through a buffered video decoder at two levels. One is a
 * default decoding; the other is a color decoding that lists the default in both of its arrays.
 * Validity and decode status look at the default level only. Both handlers call DecodeWithInput
 * with false as the second argument, and only the color handler passes true as the third.
 */
namespace FrameDecoding {
    using Gardalor.Decoders.Decoders.Video.Common;
    using Gardalor.Decoders.Frames;
    using Gardalor;
    using Gardalor.Config;
    using Gardalor.DecodingProviding;
    using Gardalor.DecodingSystem;
    using Gardalor.Decoders.DecodingSystem;
    using Gardalor.Decoders.Decoders;
    using Gardalor.Decoders.Decoders.Video;
    using Gardalor.IpDevices;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.Util;


    
    internal class MixedFrameDecoder : BufferedFrameDecoder {
        private static readonly DecodingRoute colorRoute;
        private static readonly DecodingRoute defaultRoute;

        public override FrameTypes FrameType => FrameTypes.Picture;

        public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.MPEG4_P;

        static MixedFrameDecoder() {
            colorRoute = new DecodingRoute(ColorDecodingKeys.ColorDecoding, new[] { DecodingDefaults.DefaultDecoding }, new[] { DecodingDefaults.DefaultDecoding });
            defaultRoute = new DecodingRoute(DecodingDefaults.DefaultDecoding, new FrameDecodings[0], new FrameDecodings[0]);
        }
        
        public MixedFrameDecoder(BufferContracts.UndecodedData data)
            : base(data) {
            RegisterDecoder(colorRoute, new DecodeHandler(this.DecodeColorFrame));
            RegisterDecoder(defaultRoute, new DecodeHandler(this.DecodeDefaultFrame));
        }
        
        /// <summary>
        /// A frame counts as valid once the default level is decoded, even if color decoding has
        /// never run.
        /// </summary>
        public override bool IsValid() {
            return IsDecoded(DecodingDefaults.DefaultDecoding);
        }
        
        public override DecodeStatus GetDecodeStatus() {
            return DecodeFrame(DecodingDefaults.DefaultDecoding);
        }
        
        private DecodeStatus DecodeColorFrame(DecoderBase decoder) {
            // This is a direct cast, so a decoder that is not a VideoDecoderBase3 throws
            // InvalidCastException here, while the I- and P-frame decoders return Fail instead.
            VideoDecoderBase3 videoDecoder = (VideoDecoderBase3) decoder;
            return DecodeWithInput(videoDecoder, false, true);
        }
        
        private DecodeStatus DecodeDefaultFrame(DecoderBase decoder) {
            VideoDecoderBase3 videoDecoder = (VideoDecoderBase3) decoder;
            return DecodeWithInput(videoDecoder, false, false);
        }
    }
}
