/*
 * Shares one frame queue writer per pair of source and stream type among all decoder subscribers,
 * creating it and attaching it to the provider on first use. Both subscribe methods follow the
 * same steps and differ only in what they take from the writer: an async distributor or a
 * pull-style channel. The writer's ChannelStreamChanged event drives teardown: the subscriber's
 * provider entry is dropped and, once the writer has no pending items, the writer is disposed and
 * detached. Dictionary changes happen under syncRoot, while provider attach and detach run after
 * the lock is released.
 */
using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;
using Contracts;

namespace FrameDecoding {
    class FrameQueueManager {
        private readonly ISubscriberFactory subscriberFactory;
        private readonly object syncRoot = new object();
        /// <summary>
        /// One writer serves every subscriber of a source and stream type pair.
        /// </summary>
        private readonly Dictionary<SourceKey, IFrameQueueWriter> writers = new Dictionary<SourceKey, IFrameQueueWriter>();
        /// <summary>
        /// Maps a subscriber Id to the provider it last subscribed through; a later subscription
        /// with the same Id overwrites the entry.
        /// </summary>
        private readonly Dictionary<Guid, IRawFramesProvider> providers = new Dictionary<Guid, IRawFramesProvider>();

        public FrameQueueManager(ISubscriberFactory factory) {
            subscriberFactory = factory;
        }

        public Contracts.DecodedAsyncDistributor SubscribeAsync(IRawFramesProvider provider, ChannelStreamTypes streamType, RotationModes rotation, DecoderSubscriber subscriber) {
            bool attach = false;
            Contracts.DecodedAsyncDistributor distributor;
            IFrameQueueWriter writer;
            lock(syncRoot) {
                providers[subscriber.Id]= provider;
                var key = new SourceKey(provider.SourceId, streamType);
                if(!writers.TryGetValue(key, out writer)) {
                    // Queue length 50 and the rotation come from the first subscriber; later
                    // subscribers of the same pair reuse this writer whatever rotation they pass.
                    writer= subscriberFactory.CreateSubscriber(streamType, provider.SourceId, 50, rotation, subscriber);
                    writer.ChannelStreamChanged += OnChannelStreamChanged;
                    writers.Add(key, writer);
                    attach= true;
                }
                distributor= writer.GetSubscriberInfo(subscriber);
            }
            // Only a newly created writer is attached, so reusing one does not attach it again.
            if(attach)
                provider.AttachFrameQueue(streamType, writer.SubscriberId, writer);
            return distributor;
        }

        public FrameChannel SubscribeSync(IRawFramesProvider provider, ChannelStreamTypes streamType, RotationModes rotation, DecoderSubscriber subscriber) {
            bool attach = false;
            FrameChannel channel;
            IFrameQueueWriter writer;
            lock(syncRoot) {
                providers[subscriber.Id]= provider;
                var key = new SourceKey(provider.SourceId, streamType);
                if(!writers.TryGetValue(key, out writer)) {
                    writer= subscriberFactory.CreateSubscriber(streamType, provider.SourceId, 50, rotation, subscriber);
                    writer.ChannelStreamChanged += OnChannelStreamChanged;
                    writers.Add(key, writer);
                    attach= true;
                }
                channel= writer.GetSubscriberStatus(subscriber);
            }
            if(attach)
                provider.AttachFrameQueue(streamType, writer.SubscriberId, writer);
            return channel;
        }

        private void OnChannelStreamChanged(ChannelStreamTypes streamType, Guid subscriberId) {
            Guid detachedId= Guid.Empty;
            IRawFramesProvider provider;
            lock(syncRoot) {
                if(!providers.TryGetValue(subscriberId, out provider))
                    return;
                providers.Remove(subscriberId);
                var key = new SourceKey(provider.SourceId, streamType);
                IFrameQueueWriter writer;
                if(!writers.TryGetValue(key, out writer))
                    return;
                // A writer that still has pending items stays registered; detachedId remains
                // Guid.Empty and nothing is detached.
                if(writer.GetPendingCount() < 1) {
                    detachedId = writer.SubscriberId;
                    writer.Dispose();
                    writers.Remove(key);
                }
            }
            if(detachedId != Guid.Empty)
                provider.DetachFrameQueue(streamType, detachedId);
        }

        private struct SourceKey: IEquatable<SourceKey> {
            public readonly Guid SourceId;
            public readonly ChannelStreamTypes StreamType;

            public SourceKey(Guid sourceId, ChannelStreamTypes streamType) {
                SourceId= sourceId;
                StreamType= streamType;
            }

            /// <summary>
            /// Keys match only when both source Id and stream type match, so different stream types
            /// of one source get separate writers.
            /// </summary>
            public bool Equals(SourceKey other) {
                return (other.SourceId == SourceId) && (other.StreamType == StreamType);
            }
        }
    }
}
