using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl
{
    [Serializable]

    public class PerformServerInfo
    {
        // <gen>
        public object MacroscopCpu { get; set; }
        public object MacroscopRam { get; set; }
        public int ThreadsCount { get; set; }
        // </gen>
    }
}
