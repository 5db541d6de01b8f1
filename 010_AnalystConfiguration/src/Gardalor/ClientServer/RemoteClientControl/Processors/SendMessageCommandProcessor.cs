using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class SendMessageCommandProcessor : ClientSideProcessor
    {
        // <gen>
        public Guid MonitorId { get; set; }
        public MessengerMessage Message { get; set; }
        // </gen>
    }
}
