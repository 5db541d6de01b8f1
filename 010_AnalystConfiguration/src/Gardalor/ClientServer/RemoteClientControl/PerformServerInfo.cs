using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl
{
    [Serializable]

    public class PerformServerInfo
    {
        public dynamic MacroscopCpu { get; set; }
        public dynamic MacroscopRam { get; set; }
        public int ThreadsCount { get; set; }
    }
}
