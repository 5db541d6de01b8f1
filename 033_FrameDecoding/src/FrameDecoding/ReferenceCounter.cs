/*
 * Runs the clear action once, either when Release brings the count to zero or when Clear is called
 * directly.
 */
using System;
using System.Threading;

namespace FrameDecoding
{
    internal class ReferenceCounter
    {
        private int referenceCount;

        private readonly Action clearAction;

        private bool isCleared;

        public void AddReference()
        {
            Interlocked.Increment(ref referenceCount);
        }

        public void Release()
        {
            // Only the decrement that lands exactly on zero clears; a further Release goes
            // negative and does nothing.
            if (Interlocked.Decrement(ref referenceCount) == 0)
            {
                Clear();
            }
        }

        public ReferenceCounter(Action clearAction)
        {
            this.clearAction = clearAction;
        }

        public void Clear()
        {
            lock (this)
            {
                // A second Clear, whether direct or through Release, throws instead of running the
                // action again.
                if (isCleared)
                {
                    throw new ObjectDisposedException("Attempt to clear the already purified object.");
                }
                isCleared = true;
                clearAction();
            }
        }
    }
}
