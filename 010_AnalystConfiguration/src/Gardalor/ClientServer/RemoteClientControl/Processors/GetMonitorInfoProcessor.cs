using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class GetMonitorInfoProcessor : ClientSideProcessor
    {
        public Guid MonitorId { get; set; }
        public string Hostname { get; set; }
    }
}
