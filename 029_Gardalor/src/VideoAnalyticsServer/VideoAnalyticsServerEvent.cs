/*
 * Event DTO from the video analytics server. It carries the channel id, the raw event, its
 * category and its initiator, all as settable properties for serialization.
 */
using System;
using Gardalor.Common;
using Gardalor.Events.Dto;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.VideoAnalyticsServer
{
    [Serializable]
    [SerializationMarker]
    public class VideoAnalyticsServerEvent : EventDtoBase
    {
        public Guid ChannelId { get; set; }

        public RawEvent RawEvent { get; set; }

        public EventCategories EventCategory { get; set; }

        public EventInitiator EventInitiator { get; set; }

        /// <summary>
        /// Passes its own type name to the EventDtoBase constructor.
        /// </summary>
        public VideoAnalyticsServerEvent() : base(nameof(VideoAnalyticsServerEvent))
        {
        }
    }
}
