using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class SendMessageCommandProcessor : ClientSideProcessor
    {
        public Guid MonitorId { get; set; }
        public MessengerMessage Message { get; set; }
    }
}
