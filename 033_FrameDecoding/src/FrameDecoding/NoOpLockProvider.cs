/*
 * A pool whose Rent ignores the timeout and returns an empty guard, so the using-blocks around it
 * hold nothing.
 */
using System;
using Gardalor.Util;

namespace FrameDecoding
{
    internal class NoOpLockProvider : IFrameBufferPool, IDisposable
    {
        public AccessGuard Rent(int timeout)
        {
            return AccessGuard.CreateEmpty();
        }

        public void Dispose()
        {
        }
    }
}
