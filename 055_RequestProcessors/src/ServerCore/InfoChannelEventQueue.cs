using System;
using Gardalor.RealTimeFrameProviding;

namespace ServerCore
{
    /// <summary>The bounded queue of core events one event sender delivers (oldest dropped when full).</summary>
    public class InfoChannelEventQueue : DataQueue<CoreEvent>
    {
        public InfoChannelEventQueue(int capacity)
            : base(capacity)
        {
        }

        /// <summary>The one event type the queue takes (Guid.Empty: every event).</summary>
        public Guid EventTypeId { get; set; }

        protected override bool _FilterAllows(CoreEvent data) =>
            EventTypeId == Guid.Empty || data?.RawEvent?.GetType().GUID == EventTypeId;
    }

    public static class RealTimeCameraChannelEventQueues
    {
        /// <summary>Attaches the queue to the channel's events of one type only.</summary>
        public static void AttachEventQueue(this RealTimeCameraChannel channel, Guid workerId, InfoChannelEventQueue queue, Guid eventTypeId)
        {
            queue.EventTypeId = eventTypeId;
            channel.AttachEventQueue(workerId, queue);
        }
    }
}
