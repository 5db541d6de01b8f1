using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]

    public class ReservingStoppedEvent : Gardalor.RealTimeFrameProviding.RawEvent
    {
        public ReservingStoppedEvent()
        {
        }

        public ReservingStoppedEvent(System.Guid serverId, System.Guid currentServerId)
        {
            ServerId = serverId;
            CurrentServerId = currentServerId;
        }

        public System.Guid ServerId { get; set; }
        public System.Guid CurrentServerId { get; set; }

    }
}
