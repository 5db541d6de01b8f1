using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl.Processors
{
    [Serializable]

    public class MonitorInfo
    {
        // <gen>
        public bool MonitorNum { get; set; }
        // </gen>
    }
}
