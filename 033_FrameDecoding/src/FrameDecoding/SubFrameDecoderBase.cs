/*
 * Adds nothing to the codec frame base except passing the undecoded data through, giving the I-
 * and P-frame decoders a common parent.
 */
namespace FrameDecoding {
    using Gardalor.Decoders.Decoders.Video.Common;
    using Gardalor.Decoders.Frames;
    using Gardalor;
    using Gardalor.Config;
    using Gardalor.DecodingProviding;
    using Gardalor.DecodingSystem;
    using Gardalor.Decoders.Decoders;
    using Gardalor.Decoders.Decoders.Video;
    using Gardalor.IpDevices;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.Util;
    using McPixelFormats = Gardalor.McPixelFormats;

    internal abstract class SubFrameDecoderBase : CodecFrameDecoderBase {
        protected SubFrameDecoderBase(BufferContracts.UndecodedData data)
            : base(data) {
        }
    }
}
