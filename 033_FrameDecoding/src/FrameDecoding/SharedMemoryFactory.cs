/*
 * Opens shared-memory readers and writers, passing each call's prefix, slot size, slot count and
 * file mode to the matching constructor, with the mode moved to the last argument.
 */
using Gardalor.Decoders.DecodingServer.Common.SharedMemory;

namespace FrameDecoding
{
    class SharedMemoryFactory : ISharedMemoryFactory
    {
        public ISharedMemoryReader OpenReader(
            string prefix,
            SharedMemoryFileMode mode,
            int slotSize,
            int slotCount)
        {
            return new SharedMemoryReader(prefix, slotSize, slotCount, mode);
        }

        public ISharedMemoryWriter OpenWriter(
            string prefix, 
            SharedMemoryFileMode mode, 
            int slotSize, 
            int slotCount)
        {
            return new SharedMemoryWriter(prefix, slotSize, slotCount, mode);
        }
    }
}
