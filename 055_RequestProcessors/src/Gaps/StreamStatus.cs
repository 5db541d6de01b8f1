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
    public class StreamStatus
    {
        public bool IsErrorOnSound { get; set; }
        public bool IsErrorOnVideo { get; set; }
        public bool IsSoundHasAnySubscribers { get; set; }
        public bool IsVideoHasAnySubscribers { get; set; }
    }
}
