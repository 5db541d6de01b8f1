/*
 * Forwards reader and writer requests to a SharedMemoryFactory after placing the name in the
 * Windows Global\ namespace, so the shared memory is visible across sessions.
 */
using Gardalor.Decoders.DecodingServer.Common.SharedMemory;

namespace FrameDecoding
{
    internal class SharedMemoryBuffersFactory : ISharedMemoryFactory
    {
        private readonly ISharedMemoryFactory innerFactory = new SharedMemoryFactory();

        public ISharedMemoryReader OpenReader(string name, SharedMemoryFileMode mode, int bufferSize, int cellCount)
        {
            return innerFactory.OpenReader(ToGlobalName(name), mode, bufferSize, cellCount);
        }

        public ISharedMemoryWriter OpenWriter(string name, SharedMemoryFileMode mode, int bufferSize, int cellCount)
        {
            return innerFactory.OpenWriter(ToGlobalName(name), mode, bufferSize, cellCount);
        }

        private static string ToGlobalName(string name)
        {
            // The prefix check ignores case, so a name already starting with global\ passes
            // unchanged; a null name throws here.
            if (!name.StartsWith("Global\\", System.StringComparison.OrdinalIgnoreCase))
            {
                return "Global\\" + name;
            }
            return name;
        }
    }
}
