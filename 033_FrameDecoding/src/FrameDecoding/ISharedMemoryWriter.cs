/*
 * Writes byte ranges into shared memory, or acquires a frame to fill; both operations take a
 * cancellation token.
 */
using System;

namespace FrameDecoding
{
    internal interface ISharedMemoryWriter : System.IDisposable
    {
        void WriteBuffer(byte[] p0, int p1, int p2, int p3, System.Threading.CancellationToken p4);

        IReferencedFrame AcquireFrame(int p0, int p1, System.Threading.CancellationToken p2);
    }
}
