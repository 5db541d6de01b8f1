using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using ServerCore;
using System;

namespace Logging
{
    /// <summary>A plug-in's rule as the plug-in info request asks it (no plug-in of the tree derives from it).</summary>
    public class AnalyticsRule
    {
        /// <summary>What the plug-in tells its clients, for a command of theirs or none.</summary>
        public virtual object GetUniversalPluginInterface() => null;

        public virtual object GetUniversalPluginInterface(object cmdObject) => null;
    }
}
