/*
 * Holds a multicast list of callbacks that run when the object is disposed, so a subclass can
 * detach every subscriber with one Dispose call.
 */
using System;
using System.Threading;

namespace FrameDecoding {
    class DisposableEventHost: IDisposable {
        //
        //Thread safe wrapper around the event.
        //Allow IDisposable implementers to remove every subscriber with one operation
        //
        private Action disposeCallbacks;

        /// <summary>
        /// Compare-and-swap retry: the combined delegate is published only if no other thread
        /// changed the field since it was read.
        /// </summary>
        public void AddDisposeCallback(Action callback) {
            Action expected;
            Action current = disposeCallbacks;
            do {
                expected= current;
                Action combined= (Action)Delegate.Combine(expected, callback);
                current= Interlocked.CompareExchange(ref disposeCallbacks, combined, expected);
            } while(current != expected);
        }

        public void RemoveDisposeCallback(Action callback) {
            Action expected;
            Action current = disposeCallbacks;
            do {
                expected= current;
                Action remaining= (Action)Delegate.Remove(expected, callback);
                current= Interlocked.CompareExchange(ref disposeCallbacks, remaining, expected);
            } while(current != expected);
        }

        /// <summary>
        /// The list is cleared before invoking, so a second Dispose runs nothing unless callbacks
        /// were added since; a callback that throws stops the ones after it.
        /// </summary>
        public virtual void Dispose() {
            Action callbacks = disposeCallbacks;
            disposeCallbacks = null;
            callbacks?.Invoke();
        }
    }
}
