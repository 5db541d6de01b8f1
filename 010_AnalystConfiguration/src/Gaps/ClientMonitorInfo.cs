using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class ClientMonitorInfo
    {
        // <gen>
        public object ActiveGridMode { get; set; }
        public object MonitoringGridInfo { get; set; }
        // </gen>
    }
}
