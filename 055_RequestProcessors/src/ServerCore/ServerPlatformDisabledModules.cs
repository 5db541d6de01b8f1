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
    /// <summary>The features the server's platform lacks (022's platform information).</summary>
    [Serializable]
    public class ServerPlatformDisabledModules
    {
        public ServerPlatformDisabledModules(Gardalor.PlatformDependent.PlatformInfo.PlatformDisabledFeatures disabledFeatures)
        {
            DisabledFeatures = disabledFeatures;
        }

        public Gardalor.PlatformDependent.PlatformInfo.PlatformDisabledFeatures DisabledFeatures { get; }
    }
}
