using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;

namespace ServerCore
{
    [Serializable]
    public class PerformanceServerInfo
    {
        public double CpuLoadPercent { get; set; }
        public object WorstAverageTimePoCreateFrameInMilliseconds { get; set; }
        public object WorstAverageTimePoCreateFrameTime { get; set; }
    }
}
