using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class SetViewInfoRemoteClientCommandRequest : Gardalor.ClientServer.ServerRequest
    {
        public dynamic ViewInfo { get; set; }
        public Guid MonitorId { get; set; }
    }
}
