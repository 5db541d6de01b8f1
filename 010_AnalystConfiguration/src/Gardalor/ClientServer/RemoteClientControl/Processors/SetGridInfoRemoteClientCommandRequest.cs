using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class SetGridInfoRemoteClientCommandRequest : Gardalor.ClientServer.ServerRequest
    {
        public dynamic GridInfo { get; set; }
        public Guid MonitorId { get; set; }
    }
}
