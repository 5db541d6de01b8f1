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
    [Serializable]
    public class CheckCanConfigureCommand
    {
        public new Gardalor.AuthInfo AuthInfo { get; set; }
    }
}
