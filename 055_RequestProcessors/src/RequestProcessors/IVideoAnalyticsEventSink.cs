/*
 * Receives video analytics server events one at a time.
 */
using Logging;

namespace RequestProcessors
{
    public interface IVideoAnalyticsEventSink : IAnalyticsLifecycle
    {
        void OnAnalyticsEvent(Gardalor.VideoAnalyticsServer.VideoAnalyticsServerEvent analyticsEvent);
    }
}
