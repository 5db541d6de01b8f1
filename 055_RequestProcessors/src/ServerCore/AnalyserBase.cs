using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;

namespace ServerCore
{
    /// <summary>
    /// A channel's analysis run elsewhere (RemoteCameraAnalyser: on a video analytics server): started and
    /// stopped by the remote analytics service, asked plug-in commands of its analysts.
    /// </summary>
    public abstract class AnalyserBase
    {
        public abstract System.Threading.Tasks.Task StartRemoteAnalysisAsync();
        public abstract System.Threading.Tasks.Task StopRemoteAnalysisAsync();
        public abstract System.Threading.Tasks.Task<object> SendPluginCommandAsync(PluginCommand pluginCommand);

        /// <summary>The start under the name the remote analytics service calls it by.</summary>
    }
}
