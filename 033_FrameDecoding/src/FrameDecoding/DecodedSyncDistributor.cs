/*
 * Keeps only the newest successfully decoded frame for consumers that pull frames instead of being
 * called back. The producer replaces the held frame under frameLock and signals frameArrived, and
 * consumers either take the frame at once or block on the event until one arrives or the timeout
 * ends. The held copy belongs to the distributor until a consumer removes it.
 */
using System;
using System.Threading;
using Contracts;

namespace FrameDecoding {
    class DecodedSyncDistributor: DisposableEventHost, IFrameConsumer, FrameChannel {
        private readonly int queueLength;
        private volatile DecodedFrame latestFrame;

        public int QueueLength { get { return queueLength; } }

        private readonly object frameLock = new object(); //different threads will communicate through this object
        private readonly ManualResetEvent frameArrived = new ManualResetEvent(false);

        public DecodedSyncDistributor(int queueLength) {
            this.queueLength= queueLength;
        }

        ~DecodedSyncDistributor() {
            try {
                Dispose();
            }
            catch(Exception ex) { ErrorReporter.ReportException(ex, "~Decoded SyncDistributor"); }
        }

        /// <summary>
        /// Other statuses are dropped. The incoming frame stays with the caller: a referenced copy
        /// is stored, and any older frame nobody took is disposed first.
        /// </summary>
        public void OnFrameReceived(Gardalor.DecodingSystem.DecodedFrameStatus status, DecodedFrame frame) {
            if(status == Gardalor.DecodingSystem.DecodedFrameStatus.Success) {
                lock(frameLock) {
                    latestFrame?.Dispose();
                    latestFrame= (DecodedFrame)frame.CreateReferencedCopy();
                    frameArrived.Set();
                }
            }
        }

        /// <summary>
        /// With remove false the frame stays held here and is disposed when the next frame replaces
        /// it.
        /// </summary>
        public DecodedFrame TakeLatestFrame(bool remove= true) {
            lock(frameLock) {
                var frame = latestFrame;
                if(remove)
                    latestFrame= null;
                return frame;
            }
        }

        /// <summary>
        /// A timeout of 0 polls once; Timeout.Infinite (-1) is rejected by the check below.
        /// </summary>
        public DecodedFrame WaitForFrame(int timeoutMs) {
            if(timeoutMs < 0)
                throw new ArgumentOutOfRangeException(nameof(timeoutMs));

            lock(frameLock) {
                if(latestFrame != null) {
                    var frame = latestFrame;
                    latestFrame= null;
                    return frame;
                }
                // Resetting inside the lock clears a signal left by a frame already taken, so the
                // wait sleeps until a new one; waiting outside the lock lets the producer take it.
                frameArrived.Reset();
            }

            // Can still return null if another consumer took the frame first or Dispose set the
            // event.
            if(frameArrived.WaitOne(timeoutMs)) {
                lock(frameLock) {
                    var frame = latestFrame;
                    latestFrame= null;
                    return frame;
                }
            }
            else
                return null;
        }

        public override void Dispose() {
            lock(frameLock) {
                if(latestFrame != null) {
                    latestFrame.Dispose();
                    latestFrame= null;
                }
                base.Dispose();
                frameArrived.Set();
                GC.SuppressFinalize(this);
            }
        }
    }
}
