using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]

    public class ReservingStartedEvent : Gardalor.RealTimeFrameProviding.RawEvent
    {
        public ReservingStartedEvent()
        {
        }

        public ReservingStartedEvent(System.Guid serverId, System.Guid currentServerId, Gardalor.RealTimeFrameProviding.ReservedServerStatus status)
        {
            ServerId = serverId;
            CurrentServerId = currentServerId;
            Status = status;
        }

        public System.Guid ServerId { get; set; }
        public System.Guid CurrentServerId { get; set; }
        public Gardalor.RealTimeFrameProviding.ReservedServerStatus Status { get; set; }

    }
}
