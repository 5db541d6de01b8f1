using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class UnifiedExternalCommandEvent : Gardalor.RealTimeFrameProviding.RawEvent
    {
        public UnifiedExternalCommandEvent()
        {
        }

        public UnifiedExternalCommandEvent(Guid id, ClientSideProcessor clientSideProcessor, dynamic monitorId)
        {
            Id = id;
            ClientSideProcessor = clientSideProcessor;
            MonitorId = monitorId;
        }

        public Guid Id { get; set; }
        public ClientSideProcessor ClientSideProcessor { get; set; }
        public dynamic MonitorId { get; set; }

    }
}
