/*
 * Collects the synchronous subscribers of a decoding cluster and fans one stored frame out to
 * them. Callers register entries, store the current frame with SetCurrentFrame and then call
 * DispatchFrames. DispatchFrames gives each registered subscriber either the frame itself or, for
 * H20 frames, a region sized to that subscriber's scaled dimensions. Dispatching always empties
 * the registry afterwards, so subscribers must be registered again before the next dispatch.
 */
using Gardalor;
using Gardalor.DecodingSystem;
using Gardalor.RealTimeFrameProviding;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using BufferContracts;
using Contracts;

namespace FrameDecoding {
    class SubscriberRegistry : IDisposable {
        public int SubscriberCount() => subscribers.Count;
        public void Dispose() {
            postDecodingParamsObjectKeeper.ClearObject();
            subscribers.Clear();
        }
        public bool Contains(Guid subscriberId) => subscribers.ContainsKey(subscriberId);

        public void RegisterSubscriber(SubscriberEntry entry, List<SubscriberEntry> allEntries) {
            // не включаем подписчика, если у кластера он единственный
            if (allEntries.Count < 2) {
                return;
            }
            // добавляем только синхроных!
            if (entry.Subscriber.StreamParameters.PostDecodingParameters != null) {
                subscribers.TryAdd(entry.Subscriber.SubscriberId, entry);
            }
        }

        public void SetCurrentFrame(DecodedVideoFrame frame) => postDecodingParamsObjectKeeper.SetObject(frame);


        public void RemoveSubscribers(List<SubscriberEntry> allEntries) {
            var removedIds = new List<Guid>();
            foreach (var pair in subscribers) {
                // All on an empty list returns true, so an empty allEntries removes every
                // registered subscriber.
                if (allEntries.All(subscriber => subscriber.Subscriber.SubscriberId != pair.Key)) {
                    removedIds.Add(pair.Key);
                }
            }
            foreach (var subscriberId in removedIds) {
                subscribers.TryRemove(subscriberId, out var _);
            }
        }


        public void DispatchFrames() {
            try {
                // The copy is disposed once the loop ends; a null copy means no frame has been
                // stored, and the finally block still clears the registry.
                using (var frame = postDecodingParamsObjectKeeper.GetObjectCopy()) {
                    if (frame == null) {
                        return;
                    }
                    foreach (var pair in subscribers) {
                        var subscriber = pair.Value;
                        var postProcessedFrame = frame;

                        // Frames in any other pixel format go to every subscriber unchanged.
                        if (((DecodedVideoFrameInfo) frame).PixelFormat() == McPixelFormats.H20) {
                            var postDecodingParams = subscriber.Subscriber.StreamParameters.PostDecodingParameters;

                            if (postDecodingParams == null) {
                                continue;
                            }
                            // не даём собираться изначальным размером одного канала,
                            // заменяем на совпадающий со скейлом по одному из измерений
                            var newPostDecParams = new FrameSize(
                            postDecodingParams.ScaledWidth,
                            postDecodingParams.ScaledHeight
                            );

                            // A frame that is not a VideoFrameView yields null here, so that
                            // subscriber is skipped for this dispatch.
                            var postProcessed = (frame as VideoFrameView)?.ExtractRegion(newPostDecParams);

                            if (postProcessed == null) {
                                continue;
                            }
                            postProcessedFrame = postProcessed;

                        }
                        subscriber.FrameCounter.OnFrameReceived(DecodedFrameStatus.Success, postProcessedFrame);
                    }
                }
            }
            finally {
                // This runs on every exit, including an exception thrown by a subscriber's
                // counter; in that case the later subscribers in the loop miss this frame, but the
                // registry still resets.
                subscribers.Clear();
            }
        }

        readonly ObjectKeeper<DecodedVideoFrame> postDecodingParamsObjectKeeper = new ObjectKeeper<DecodedVideoFrame>(null);
        readonly ConcurrentDictionary<Guid, SubscriberEntry> subscribers = new ConcurrentDictionary<Guid, SubscriberEntry>();
    }
}
