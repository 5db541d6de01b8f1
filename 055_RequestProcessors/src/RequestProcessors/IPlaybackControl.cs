using Logging;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// Marked for DEBUG build mode. Counts the client's unacknowledged data and calls the Completed
    /// (overload) and Stopped (recovered) handlers.
    /// </summary>
    [BuildMode(BuildModeAttribute.Mode.DEBUG)]
    public interface IPlaybackControl : IAnalyticsLifecycle, ConnectionLoadMonitor
    {
        void IncreaseFrameInProcessor(int countOfMsg);
        void SetSpeed(int speed);
        void Reset();
        void SubscribeCompleted(System.Action handler);
        void UnsubscribeCompleted(System.Action handler);
        void SubscribeStopped(System.Action handler);
        void UnsubscribeStopped(System.Action handler);
    }
}
