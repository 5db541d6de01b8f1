/*
 * Decodes one P-frame of an MxPeg stream the way IFrameDecoder2 handles I-frames. Full and Partly
 * routes, built once statically, both map to one handler that runs the shared codec decode with
 * the P-frame type.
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


    
    internal class PFrameDecoder3 : SubFrameDecoderBase {
        private static readonly DecodingRoute fullRoute;
        private static readonly DecodingRoute partlyRoute;
        
        public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.MxPegP;

        static PFrameDecoder3() {
            fullRoute = new DecodingRoute(FrameDecodings.Full, new[] { FrameDecodings.Partly }, new[] { FrameDecodings.Partly });
            partlyRoute = new DecodingRoute(FrameDecodings.Partly, new FrameDecodings[0], new FrameDecodings[0]);
        }
        
        public PFrameDecoder3(BufferContracts.UndecodedData data)
            : base(data) {
            RegisterDecoder(fullRoute, new DecodeHandler(this.DecodePFrame));
            RegisterDecoder(partlyRoute, new DecodeHandler(this.DecodePFrame));
        }
        
        private DecodeStatus DecodePFrame(DecoderBase decoder) {
            // A decoder that is not an FfmpegVideoDecoder gives Fail instead of throwing. The
            // decoder must already be initialized, because DecodeCodecFrame does not initialize
            // it.
            var videoDecoder = decoder as FfmpegVideoDecoder;
            if (videoDecoder == null) {
                return DecodeStatus.Fail;
            }

            return DecodeCodecFrame(videoDecoder, VideoCodecFrameType.Pframe);
        }
    }
}
