/*
 * Creates message channels over an archive session state and a buffer allocator, either plain,
 * named or labeled.
 */
using Logging;

namespace RequestProcessors
{
    internal interface ISessionFactory
    {
        IMessageChannel CreateSession(IArchiveSessionState state, BufferAllocator allocator);
        IMessageChannel CreateNamedSession(IArchiveSessionState state, BufferAllocator allocator, string name);
        IMessageChannel CreateLabeledSession(IArchiveSessionState state, BufferAllocator allocator, string label);
    }
}
