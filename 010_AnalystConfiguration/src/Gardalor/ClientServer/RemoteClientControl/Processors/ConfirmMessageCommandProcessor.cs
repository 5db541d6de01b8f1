using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class ConfirmMessageCommandProcessor : ClientSideProcessor
    {
        public Guid MonitorId { get; set; }
        public Guid MessageId { get; set; }
        public Guid ReceiverId { get; set; }
    }
}
