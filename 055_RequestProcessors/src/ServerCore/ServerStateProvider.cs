using System;
using System.Collections.Generic;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using Gardalor;

namespace ServerCore
{
    /// <summary>The server's current state (from the running core).</summary>
    public class ServerStateProvider
    {
        public virtual ServerStates GetState() => ServerCoreAccessor.GetServerState();
    }
}
