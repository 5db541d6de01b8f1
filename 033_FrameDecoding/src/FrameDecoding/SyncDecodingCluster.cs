/*
 * Pairs a synchronous and an asynchronous decoding channel, each read through its own subscriber,
 * and plugs them into FrameDependencyHandler. Frames submitted as primary go to the sync channel
 * and are read back from its subscriber, while secondary frames go to the async channel. Both
 * subscribers share one generated subscriber id.
 */
using Gardalor;
using Gardalor.Config;
using Gardalor.DecodingSystem;
using Gardalor.RealTimeFrameProviding;
using Gardalor.IpDevices;

using System;

using Contracts;

namespace FrameDecoding {
    public class SyncDecodingCluster : FrameDependencyHandler, IDecodingCluster {
        public SyncDecodingCluster(
            IDecoderFactory decoderFactory
        , IChannelsConfigReader config
        , bool forceUseAltVideoDecoder = false
        ) {
            syncChannel = new DecodingChannel(decoderFactory, config, ClusterStreamTypes.SyncH20);
            // The subscriberId field initializer has already run before this constructor body, so
            // both requests get the same non-empty id.
            syncSubscriber = syncChannel.GetSubscriberStatus(new DecoderSubscriber(
                subscriberId,
                VideoRequiredTypes.H20,
                inputFrameCandidateBufferSize: 1
            ));
            asyncChannel = new DecodingChannel(decoderFactory, config, ClusterStreamTypes.AsyncH20);
            asyncSubscriber = asyncChannel.GetSubscriberStatus(new DecoderSubscriber(
                subscriberId,
                VideoRequiredTypes.H20, // H20? да, Resize сами сделаем и он быстрее будет
                inputFrameCandidateBufferSize: 1
            ) {
                StreamParameters = { ForceUseAltVideoDecoder = forceUseAltVideoDecoder }
            });
        }
        /// <summary>
        /// Exceptions raised during finalizer cleanup are logged instead of being allowed to escape
        /// the finalizer thread.
        /// </summary>
        ~SyncDecodingCluster() {
            try {
                Dispose();
            }
            catch (Exception ex) {
                ErrorReporter.LogException(ex, $"Error in SyncDecodingCluster destructor");
            }
        }

        /// <summary>
        /// The flag makes repeated calls do nothing; subscribers are released before their
        /// channels, and SuppressFinalize stops the finalizer from disposing again.
        /// </summary>
        public void Dispose() {
            if (!disposed) {
                disposed = true;
                syncSubscriber.Dispose();
                asyncSubscriber.Dispose();
                syncChannel.Dispose();
                asyncChannel.Dispose();
                GC.SuppressFinalize(this);
            }
        }

        protected override FrameChannel SecondaryChannel() => asyncSubscriber;
        protected override FrameChannel PrimaryChannel() => syncSubscriber;


        protected override void PushToSecondary(FrameRef frame) => asyncChannel.Write(frame);
        protected override void PushToPrimary(FrameRef frame) => syncChannel.Write(frame);


        private readonly DecodingChannel syncChannel;
        private readonly FrameChannel asyncSubscriber;
        private readonly DecodingChannel asyncChannel;
        private readonly FrameChannel syncSubscriber;
        volatile bool disposed;
        private readonly Guid subscriberId = Guid.NewGuid();
    }
}
