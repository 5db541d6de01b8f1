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
    public class UpdateTarget
    {
        public string Address { get; set; }
        public int Port { get; set; }
        public AuthInfo Credentials { get; set; } = new AuthInfo();
    }
}
