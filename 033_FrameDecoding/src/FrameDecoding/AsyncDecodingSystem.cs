/*
 * Runs one decoding channel on a thread of its own. Frames written through the queue-writer
 * interface get a timestamp entry in a sliding FPS limiter and are queued. A loop started by the
 * constructor waits for the first frame, then repeatedly dequeues, optionally throttles and
 * processes frames. Dispose sets a volatile flag that every wait polls, so the thread can leave
 * its loops and run ResetState.
 */
namespace FrameDecoding {
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Threading;
    using Gardalor;
    using Gardalor.RealTimeFrameProviding;
    using Gardalor.IpDevices;
    using Gardalor.Util;
    using Gardalor.Config;
    using Gardalor.DecodingSystem;
    using Gardalor.Decoders.Frames;
    using Gardalor.Decoders.Decoders;
    using Gardalor.Decoders.Decoders.Video;
    using Gardalor.Decoders.Decoders.Video.Common;
    
    internal class AsyncDecodingSystem : QueuedDecodingChannelBase, IFrameQueueWriter, IQueueWriter<FrameRef> {
        private readonly SupportServices.SlidingFpsLimiter<AsyncDecodingSystem.EmptyReferencedData> fpsLimiter = new SupportServices.SlidingFpsLimiter<AsyncDecodingSystem.EmptyReferencedData>(130, 12, 16, 40);
        private Guid subscriberId = Guid.NewGuid();
        private readonly bool throttleEnabled;
        /// <summary>
        /// Dispose writes this flag and the decoding thread reads it, which is why it is volatile;
        /// every loop below checks it so the thread can exit.
        /// </summary>
        private volatile bool isDisposed;

        public Guid SubscriberId {
            get { return this.subscriberId; }
            set { subscriberId = value; }
        }

        void IQueueWriter<FrameRef>.Enqueue(FrameRef frame) {
            // Every enqueued frame adds one timestamped limiter entry, and ThrottleDecoding later
            // asks the limiter whether a decode may pass now.
            this.fpsLimiter.Add(DateTime.UtcNow, new AsyncDecodingSystem.EmptyReferencedData());
            Write(frame);
        }

        bool IQueueWriter<FrameRef>.IsDisposed => isDisposed;
        
        public AsyncDecodingSystem(IDecoderFactory decoderFactory, IChannelsConfigReader configReader, ChannelStreamTypes streamType, Guid channelId, int queueCapacity, bool throttleEnabled = false)
            : base(decoderFactory, configReader, streamType, queueCapacity) {
            // Set before the thread starts, so the decoding loop sees the final value.
            this.throttleEnabled = throttleEnabled;
            ThreadWrapper.Run(this.DecodingLoop, "AsyncDecodingSystem " + channelId + " " + streamType, ThreadUtils.ThreadMaxStackSize);
        }

        public override void Dispose() {
            isDisposed = true;
            base.Dispose();
        }

        private void DecodingLoop(ThreadArgs args) {
            try {
                this.WaitForInitialFrames();
                while (args.IsNotCanceled && !isDisposed) {
                    using (var frame = this.queue.Dequeue(100)) {
                        if (frame == null) {
                            // A dequeue that times out after 100 ms yields null. It is reported as
                            // BufferUnderflow with no frame and an empty dictionary, and then the
                            // loop waits again.
                            this.DistributeFrame(DecodedFrameStatus.BufferUnderflow, null, new Dictionary<Guid, bool>());
                            continue;
                        }

                        this.ThrottleDecoding();
                        ProcessFrame(frame);
                    }
                }

                // Runs only when the loop ends by cancellation or disposal; after an exception,
                // the catch logs it and ResetState is skipped.
                ResetState();
            } catch (Exception ex) {
                SupportServices.ErrorLog.LogException(ex, "jskfmmgdmfdkdk");
            }
        }

        // Ожидание, пока не будут получены некие исходные данные.
        private void WaitForInitialFrames() {
            while (!isDisposed) {
                if (GetPendingCount() >= 1) {
                    break;
                }
                
                Thread.Sleep(30);
            }
        }

        private void ThrottleDecoding() {
            if (!throttleEnabled) {
                return;
            }

            // Throttling waits only while fewer than 5 frames are queued; once the backlog reaches
            // 5, the method returns at once without the limiter.
            while (!isDisposed && this.queue.Count < 5) {
                if (this.fpsLimiter.CanPass(DateTime.UtcNow)) {
                    // When the limiter lets the frame pass, it removes expired entries until
                    // RemoveExpired returns null, and decoding then proceeds; otherwise it
                    // rechecks every 4 ms.
                    while (this.fpsLimiter.RemoveExpired(DateTime.UtcNow) != null) {
                    }

                    return;
                }

                Thread.Sleep(4);
            }
        }

        /// <summary>
        /// Carries no data, because entries only mark times in the limiter, so Dispose does nothing
        /// and the copy can be the same instance.
        /// </summary>
        private class EmptyReferencedData : IReferencedData {
            public void Dispose() {
            }
            
            public IReferencedData CreateReferencedCopy() {
                return this;
            }
        }
    }
}
