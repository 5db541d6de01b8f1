using Gardalor;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    public class PushCommand
    {
        public bool Redirect { get; set; }
        public bool Configuration { get; set; }
        public bool Connect { get; set; }
        public bool Authenticate { get; set; }
        public object Error { get; set; }
    }
}
