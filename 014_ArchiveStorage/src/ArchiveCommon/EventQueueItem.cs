using System;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveCommon
{
    /// <summary>An event waiting in the archive's queue to be written to the event database.</summary>
    public class EventQueueItem : IDisposable
    {
        public EventQueueItem(CoreEvent coreEvent)
        {
            Event = coreEvent;
        }

        public CoreEvent Event { get; }

        public Guid SourceId => Event.ChannelId;

        public DateTime Timestamp => Event.RawEvent.EventTime;

        public void Dispose()
        {
        }
    }
}
