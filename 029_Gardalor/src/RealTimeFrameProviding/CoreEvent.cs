using System;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// An event as the server core passes it on: the event itself, its channel (SystemEventId for a
    /// system event), who raised it, its category and when. Events compare by their event time.
    /// </summary>
    [Serializable]
    public class CoreEvent : IArchiveEventWithInitiator
    {
        /// <summary>The channel id under which system events are kept.</summary>
        public static readonly Guid SystemEventId = Guid.Empty;

        public RawEvent RawEvent { get; set; }
        public Guid ChannelId { get; set; }
        public EventCategories EventCategory { get; set; }
        public EventInitiator EventInitiator { get; set; }
        public DateTime TimestampUtc { get; set; }
        /// <summary>The state of the event's channel when the event was raised, where the raiser gives it (not serialized).</summary>
        [field: NonSerialized]
        public ChannelState ChannelState { get; set; }
        public bool IsSystemEvent => ChannelId == SystemEventId;

        public static CoreEvent CreateChannelEvent(Guid channelId, RawEvent rawEvent, EventInitiator initiator, EventCategories category = default(EventCategories))
        {
            return new CoreEvent
            {
                ChannelId = channelId,
                RawEvent = rawEvent,
                EventInitiator = initiator,
                EventCategory = category,
                TimestampUtc = DateTime.UtcNow
            };
        }

        public static CoreEvent CreateSystemEvent(RawEvent rawEvent, EventInitiator initiator, EventCategories category = default(EventCategories))
        {
            return CreateChannelEvent(SystemEventId, rawEvent, initiator, category);
        }

        public int CompareTo(object obj)
        {
            return Compare(this, obj);
        }

        public int Compare(object x, object y)
        {
            var first = (x as IArchiveEvent)?.RawEvent;
            var second = (y as IArchiveEvent)?.RawEvent;
            if (first == null || second == null)
                return (first == null ? 0 : 1) - (second == null ? 0 : 1);
            return first.EventTime.CompareTo(second.EventTime);
        }
    }
}
