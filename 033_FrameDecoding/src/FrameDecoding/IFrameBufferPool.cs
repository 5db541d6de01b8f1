/*
 * A disposable pool that hands out an access guard for an int argument.
 */
using System;

namespace FrameDecoding
{
    internal interface IFrameBufferPool : System.IDisposable
    {
        AccessGuard Rent(int p0);
    }
}
