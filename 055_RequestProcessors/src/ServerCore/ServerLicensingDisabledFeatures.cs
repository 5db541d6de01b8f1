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
    /// <summary>What this server cannot offer, as ServerLicensingDisabledFeaturesRequest answers it.</summary>
    [Serializable]
    public class ServerLicensingDisabledFeatures
    {
        public ServerLicensingDisabledFeatures(ServerPlatformDisabledModules platformModules)
        {
            PlatformModules = platformModules;
        }

        public ServerPlatformDisabledModules PlatformModules { get; }
    }
}
