using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class UnifiedExternalCommandEvent
    {
        public UnifiedExternalCommandEvent()
        {
        }

        public UnifiedExternalCommandEvent(bool id, ClientSideProcessor clientSideProcessor, object monitorId)
        {
            Id = id;
            ClientSideProcessor = clientSideProcessor;
            MonitorId = monitorId;
        }

        public bool Id { get; set; }
        public ClientSideProcessor ClientSideProcessor { get; set; }
        public object MonitorId { get; set; }

    }
}
