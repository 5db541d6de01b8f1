using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class ClientSideProcessor : RemoteCommandProcessor
    {
        public string Hostname { get; set; }
        public Guid Id { get; set; }
        public dynamic Monitor { get; set; }
        public string ClientLogin { get; set; }
        public Guid MonitorId { get; set; }
        public bool DisableDeliveryNotification { get; set; }
    }
}
