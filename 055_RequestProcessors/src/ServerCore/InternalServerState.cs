using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
namespace ServerCore
{
    /// <summary>Stops or restarts the running server (the host carries it out).</summary>
    public class InternalServerState
    {
        public virtual void Stop() => ServerCoreAccessor.GetInstance().StopServer();

        public virtual void Restart() => ServerCoreAccessor.GetInstance().RestartServer();
    }
}
