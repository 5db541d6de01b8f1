using System;

namespace ServerCore
{
    /// <summary>Receives the frames of channels for the subscribers it feeds; a channel can leave.</summary>
    public interface ISubject
    {
        void OnNext(object frame);
        void UnregisterChannel(Guid channelId);
    }
}
