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
using ServerCore;

namespace ServerCore
{
    [Serializable]
    public class ShowInAlarmMonitorRequest : ServerRequest
    {
        public string Msg { get; set; }
        public Guid ChId { get; set; }
    }
}
