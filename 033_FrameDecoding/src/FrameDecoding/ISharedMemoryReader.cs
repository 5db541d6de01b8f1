/*
 * Reads referenced frames from shared memory, either with a cancellation token or through a try
 * call. A factory opens both readers and writers, given a name, a file mode and two int settings.
 */
using System;

namespace FrameDecoding
{
    internal interface ISharedMemoryReader : System.IDisposable
    {
        IReferencedFrame ReadFrame(int p0, System.Threading.CancellationToken p1);

        bool TryGetFrame(out IReferencedFrame p0);
    }

    internal interface ISharedMemoryFactory
    {
        ISharedMemoryReader OpenReader(string p0, Gardalor.Decoders.DecodingServer.Common.SharedMemory.SharedMemoryFileMode p1, int p2, int p3);

        ISharedMemoryWriter OpenWriter(string p0, Gardalor.Decoders.DecodingServer.Common.SharedMemory.SharedMemoryFileMode p1, int p2, int p3);
    }
}
