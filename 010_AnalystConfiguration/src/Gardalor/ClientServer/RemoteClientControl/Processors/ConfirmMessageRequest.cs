using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class ConfirmMessageRequest : Gardalor.ClientServer.ServerRequest
    {
        public Guid MonitorId { get; set; }
        public Guid MessageId { get; set; }
        public Guid ReceiverId { get; set; }
    }
}
