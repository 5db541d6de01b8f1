using System;
using Gardalor.RealTimeFrameProviding;

namespace ServerCore
{
    /// <summary>The channel's remote analytics server link changed (raised on the channel).</summary>
    [Serializable]
    public class VideoAnalyticsServerConnectionLostEvent : RawEvent
    {
        public VideoAnalyticsServerConnectionLostEvent(Guid channelId)
        {
            ChannelId = channelId;
        }

        public Guid ChannelId { get; }
    }
}
