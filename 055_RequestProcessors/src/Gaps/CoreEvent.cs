using System.Collections.Generic;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;
using Gardalor;

namespace Gardalor.RealTimeFrameProviding
{
    /// <summary>
    /// An event as the server core passes it on: the event itself, its channel (SystemEventId for a
    /// system event), who raised it, its category and when.
    /// </summary>
    [Serializable]
    public class CoreEvent
    {
        /// <summary>The channel id under which system events are kept.</summary>
        public static readonly Guid SystemEventId = Guid.Empty;

        public RawEvent RawEvent { get; set; }
        public Guid ChannelId { get; set; }
        public EventCategories EventCategory { get; set; }
        public EventInitiator EventInitiator { get; set; }
        public DateTime TimestampUtc { get; set; }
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
    }
}
