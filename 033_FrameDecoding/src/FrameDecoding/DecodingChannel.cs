/*
 * A frame decoding system whose Write hands each frame straight to ProcessFrame without queuing,
 * and whose Dispose runs the base cleanup before resetting the decoding state.
 */
using Gardalor;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Config;
using Gardalor.IpDevices;
using Gardalor.DecodingSystem;



namespace FrameDecoding {
    public class DecodingChannel : FrameDecodingSystem {
        public DecodingChannel(IDecoderFactory decoderFactory, IChannelsConfigReader config, ChannelStreamTypes streamType) : base(streamType, decoderFactory, config) { }
        public override void Write(FrameRef frame) => ProcessFrame(frame);
        public override void Dispose() {
            base.Dispose();
            ResetState();
        }
    }
}
