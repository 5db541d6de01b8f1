using System.Collections.Generic;
using Gardalor;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;

namespace Gardalor.Config
{
    public class PerspectiveInitialiseSettings
    {
    }
}
