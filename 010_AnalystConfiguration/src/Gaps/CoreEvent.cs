using Gardalor.RealTimeFrameProviding.SaveableEvents.UserActions;
using System;
using AnalystConfiguration;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// An event as the server publishes it: the raw event, who raised it, its channel (or none
    /// for a system event), its category and when it was made.
    /// </summary>
    [Serializable]
    public class CoreEvent
    {
        private CoreEvent(Guid channelId, RawEvent rawEvent, object initiator, AnalystConfiguration.EventCategories category)
        {
            ChannelId = channelId;
            RawEvent = rawEvent;
            Initiator = initiator;
            Category = category;
            Time = DateTime.UtcNow;
        }

        public Guid ChannelId { get; }
        public RawEvent RawEvent { get; }
        public object Initiator { get; }
        public AnalystConfiguration.EventCategories Category { get; }
        public DateTime Time { get; }
        public bool IsSystemEvent => ChannelId == Guid.Empty;

        public static CoreEvent CreateChannelEvent(Guid channelId, RawEvent rawEvent, object initiator, AnalystConfiguration.EventCategories category)
        {
            return new CoreEvent(channelId, rawEvent, initiator, category);
        }

        public static CoreEvent CreateSystemEvent(RawEvent rawEvent, object initiator, AnalystConfiguration.EventCategories category = AnalystConfiguration.EventCategories.None)
        {
            return new CoreEvent(Guid.Empty, rawEvent, initiator, category);
        }
    }
}
