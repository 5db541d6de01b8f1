/*
 * Decodes one I-frame of an MxPeg stream through the shared codec path. Each instance registers
 * two static routes to the same handler. Full lists Partly in both of its arrays and Partly lists
 * none, so either level runs one I-frame decode.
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
    
    internal class IFrameDecoder2 : SubFrameDecoderBase {
        private static readonly DecodingRoute fullRoute;
        private static readonly DecodingRoute partlyRoute;

        /// <summary>
        /// The routes are built once and shared by every instance.
        /// </summary>
        static IFrameDecoder2() {
            fullRoute = new DecodingRoute(FrameDecodings.Full, new[] { FrameDecodings.Partly }, new[] { FrameDecodings.Partly });
            partlyRoute = new DecodingRoute(FrameDecodings.Partly, new FrameDecodings[0], new FrameDecodings[0]);
        }
        
        public IFrameDecoder2(BufferContracts.UndecodedData data)
            : base(data) {
            RegisterDecoder(fullRoute, new DecodeHandler(this.DecodeIFrame));
            RegisterDecoder(partlyRoute, new DecodeHandler(this.DecodeIFrame));
        }
        
        public override FrameEncodingFormats EncodingFormat => FrameEncodingFormats.MxPegI;
        
        private DecodeStatus DecodeIFrame(DecoderBase decoder) {
            // Any decoder other than FfmpegVideoDecoder yields Fail instead of an exception, and
            // the frame stays undecoded.
            var videoDecoder = decoder as FfmpegVideoDecoder;
            if (videoDecoder == null) {
                return DecodeStatus.Fail;
            }
            
            return this.DecodeCodecFrame(videoDecoder, VideoCodecFrameType.Iframe);
        }
    }
}
