using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class SetGridInfoRemoteClientCommandRequest : Gardalor.ClientServer.ServerRequest
    {
        // <gen>
        public dynamic GridInfo { get; set; }
        public Guid MonitorId { get; set; }
        // </gen>
    }
}
