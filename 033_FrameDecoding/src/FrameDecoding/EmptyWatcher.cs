/*
 * A decoder session that declines every frame, because ShouldHandle returns false for any input.
 * It stores handlers, but nothing in this class raises them, and Dispose drops all of them at
 * once.
 */
namespace FrameDecoding
{
    using System;
    using Contracts;

    class EmptyWatcher : IDecoderSession, IDisposable
    {
        event Action m_action;
        readonly Guid m_guid;

        public void AddHandler(Action action)
        {
            m_action += action;
        }

        public void RemoveHandler(Action action)
        {
            m_action -= action;
        }

        public Guid GetId()
        {
            return m_guid;
        }
        
        public EmptyWatcher(Guid guid)
        {
            this.m_guid = guid;
        }

        public bool ShouldHandle(FrameInfo getInfo)
        {
            return false;
        }

        public void Dispose()
        {
            m_action = null;
        }
    }
}
