/*
 * Keyed archive session state that is read into or written from a byte segment, with a finish
 * call.
 */
using Logging;

namespace RequestProcessors
{
    internal interface IArchiveSessionState
    {
        string SessionKey { get; }
        bool IsActive { get; }
        ByteSegment GetState(BufferAllocator allocator);
        void SetState(ByteSegment state);
        int GetAvailableBytes();
        void Finish();
    }
}
