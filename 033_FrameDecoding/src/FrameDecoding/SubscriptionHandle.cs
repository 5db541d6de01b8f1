/*
 * Immutable result of opening a stream: the subscriber Id and the buffer count value that
 * OpenStream passes in.
 */
using System;

namespace FrameDecoding
{
    class SubscriptionHandle
    {
        private readonly Guid _id;
        private readonly int _bufferCount;
        public Guid Id { get { return _id; } }
        public int BufferCount { get { return _bufferCount; } }
        public SubscriptionHandle(Guid subscriberId, int buffersCount)
        {
            _id = subscriberId;
            _bufferCount = buffersCount;
        }
    }
}
