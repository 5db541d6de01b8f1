/*
 * Fans decoded frames out to any number of handlers that callers register and unregister at run
 * time, each handler receiving the status and frame as the producer passed them. Handler changes
 * and the snapshot taken on each frame both go through handlersLock, while the handlers themselves
 * run outside it on the producer's thread. Dispose clears the handler list and then runs the base
 * host's dispose callbacks.
 */
using System;
using Gardalor;
using Gardalor.DecodingSystem;
using Contracts;

namespace FrameDecoding {
    class DecodedAsyncDistributor: DisposableEventHost, IFrameConsumer, Contracts.DecodedAsyncDistributor {
        private readonly int queueLength;

        public int QueueLength { get { return queueLength; } }

        public void AddFrameHandler(Action<DecodedFrameStatus, DecodedFrame> handler) {
            lock (handlersLock)
                AddFrameHandlerCore(handler);
        }

        public void RemoveFrameHandler(Action<DecodedFrameStatus, DecodedFrame> handler) {
            lock (handlersLock)
                RemoveFrameHandlerCore(handler);
        }

        private Action<DecodedFrameStatus, DecodedFrame> frameHandlers;

        /// <summary>
        /// Builds a new multicast delegate with the handler appended and publishes it by
        /// compare-and-swap, retrying if the field changed between the read and the swap; adding
        /// the same handler twice makes it run twice per frame.
        /// </summary>
        private void AddFrameHandlerCore(Action<DecodedFrameStatus, DecodedFrame> handler) {
            Action<DecodedFrameStatus, DecodedFrame> expected;
            var current = frameHandlers;
            do {
                expected = current;
                var combined = (Action<DecodedFrameStatus, DecodedFrame>)Delegate.Combine(expected, handler);
                current = System.Threading.Interlocked.CompareExchange(ref frameHandlers, combined, expected);
            } while (current != expected);
        }

        /// <summary>
        /// Delegate.Remove drops the last occurrence of the handler and returns the list unchanged
        /// when the handler is absent; removing the only handler leaves null.
        /// </summary>
        private void RemoveFrameHandlerCore(Action<DecodedFrameStatus, DecodedFrame> handler) {
            Action<DecodedFrameStatus, DecodedFrame> expected;
            var current = frameHandlers;
            do {
                expected = current;
                var remaining = (Action<DecodedFrameStatus, DecodedFrame>)Delegate.Remove(expected, handler);
                current = System.Threading.Interlocked.CompareExchange(ref frameHandlers, remaining, expected);
            } while (current != expected);
        }

        private readonly object handlersLock = new object(); //this lock is necessary to allow mangaging events from different threads because it's impossible to lock event invokation 

        public DecodedAsyncDistributor(int queueLength) {
            this.queueLength= queueLength;
        }

        ~DecodedAsyncDistributor() {
            try {
                Dispose();
            }
            catch(Exception ex) { ErrorReporter.ReportException(ex, "~DecodedAsyncDistributor"); }
        }

        /// <summary>
        /// Copying the delegate under the lock and invoking the copy after releasing it keeps slow
        /// handlers from blocking Add and Remove; a handler removed after the copy still gets this
        /// one frame.
        /// </summary>
        public void OnFrameReceived(DecodedFrameStatus status, DecodedFrame frame) {
            Action<DecodedFrameStatus, DecodedFrame> handlers;
            lock(handlersLock)
                handlers= frameHandlers;
            if(handlers != null)
                handlers(status, frame);
        }

        public override void Dispose() {
            lock(handlersLock) {
                frameHandlers= null;
                base.Dispose();
                GC.SuppressFinalize(this);
            }
        }
    }
}
