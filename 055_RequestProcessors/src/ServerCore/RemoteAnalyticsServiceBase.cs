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
    /// The analysers of this server's channels whose analytics a video analytics server runs: started with
    /// the server's external services, each channel's analyser found by its id.
    /// </summary>
    public abstract class RemoteAnalyticsServiceBase
    {
        public abstract void Start();
        public abstract void Stop();
        public abstract bool TryGetAnalyser(Guid channelId, out AnalyserBase analyser);
    }
}
