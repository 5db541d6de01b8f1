using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class ClientSideProcessor
    {
        // <gen>
        public bool ValidateArguments() { throw new NotImplementedException(); }
        public string Hostname { get; set; }
        public Guid Id { get; set; }
        public object Monitor { get; set; }
        public bool ClientLogin { get; set; }
        public Guid MonitorId { get; set; }
        public bool DisableDeliveryNotification { get; set; }
        // </gen>
    }
}
