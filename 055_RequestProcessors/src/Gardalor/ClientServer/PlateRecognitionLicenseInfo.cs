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
    /// <summary>The plate recognition licence info answered to the client (travels over the request port).</summary>
    [Serializable]
    public class PlateRecognitionLicenseInfo
    {
        public PlateRecognitionPluginLicenseInfo PlateRecognitionPluginLicenseInfo { get; set; }
        public bool IsModuleInstalled { get; set; }
        public bool HasModuleLicense { get; set; }
        public bool IsKeyInstalled { get; set; }
    }
}
