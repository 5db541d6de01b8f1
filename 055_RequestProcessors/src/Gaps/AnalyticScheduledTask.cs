using Gardalor;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    public class AnalyticScheduledTask
    {
        public List<object> Actions { get; set; } = new List<object>();
    }
}
