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
    public class ProxyDeviceArchiveFramesRequest : ServerRequest
    {
        public bool Forward { get; set; }
        public double Speed { get; set; }
        public DateTime StartTime { get; set; }
        public object DvrSearchMode { get; set; }
    }
}
