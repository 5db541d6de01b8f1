/*
 * Builds a RemoteCameraAnalyser for a configured channel. It passes the analyser the real-time
 * camera channel that the provider finds by the channel's id, together with the settings store,
 * event sink and event publisher given at construction.
 */
using Gardalor.RealTimeFrameProviding;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    public class RemoteAnalyticsFactory : ISecChannelResolver, IAnalyticsLifecycle
    {
        readonly IRtChannelsProvider channelsProvider;
        readonly IVideoAnalyticsEventSink eventSink;
        readonly IEventPublisher eventPublisher;
        readonly IChannelSettingsStore settingsStore;

        public RemoteAnalyticsFactory(IRtChannelsProvider channelsProvider, IVideoAnalyticsEventSink eventSink, IEventPublisher eventPublisher, IChannelSettingsStore settingsStore)
        {
            this.channelsProvider = channelsProvider;
            this.eventSink = eventSink;
            this.eventPublisher = eventPublisher;
            this.settingsStore = settingsStore;
        }

        /// <summary>
        /// Nothing is cached here, so every call creates a separate analyser even for the same
        /// channel id.
        /// </summary>
        public AnalyserBase ResolveSecChannel(Gardalor.Config.SecChannel channel) => new RemoteCameraAnalyser(channelsProvider.GetRealTimeCameraChannel(channel.Id), settingsStore, eventSink, eventPublisher);
    }
}
