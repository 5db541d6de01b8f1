using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class SendMessageRequest : Gardalor.ClientServer.ServerRequest
    {
        // <gen>
        public IEnumerable<Guid> Message { get; set; }
        public Guid MonitorId { get; set; }
        // </gen>
    }
}
