/*
 * Base for decoding systems that buffer incoming frames in a bounded dependent-frame queue; the
 * subclass chooses its size and has direct access to it.
 */
using Gardalor;
using Gardalor.Config;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;

namespace FrameDecoding {
    public abstract class QueuedDecodingChannelBase : FrameDecodingSystem {
        protected readonly DependentFrameQueue queue;

        protected QueuedDecodingChannelBase(IDecoderFactory decoderFactory, IChannelsConfigReader config, ChannelStreamTypes streamType, int queueSize)
        : base(streamType, decoderFactory, config) {
            queue = new DependentFrameQueue(queueSize, 5000, false);

        }

        /// <summary>
        /// Frames with an empty sequence id are rejected with an exception before anything reaches
        /// the queue.
        /// </summary>
        public override void Write(FrameRef frame) {
            if (frame.FrameWrapper.Id.SeqId == System.Guid.Empty) {
                throw new System.ArgumentOutOfRangeException("frame.Frame.Id.SeqId == Guid.Empty");
            }
            queue.Enqueue(frame);
        }
    }
}
