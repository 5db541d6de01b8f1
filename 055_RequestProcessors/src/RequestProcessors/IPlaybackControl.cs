using Logging;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// Marked for DEBUG build mode. Controls position and speed, and raises Completed and Stopped.
    /// </summary>
    [BuildMode(BuildModeAttribute.Mode.DEBUG)]
    public interface IPlaybackControl : IAnalyticsLifecycle, ConnectionLoadMonitor
    {
        void SetPosition(int position);
        void SetSpeed(int speed);
        void Reset();
        event System.Action Completed;
        event System.Action Stopped;
    }
}
