using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class SetMessageOnMonitorProcessor : ClientSideProcessor
    {
        public Guid MonitorId { get; set; }
        public string Message { get; set; }
    }
}
