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
    public interface IClientContext
    {
        ClientContextSettings GetSettings();
    }

    /// <summary>The start settings ConfigFileCleaner reads: whether the stored config is wiped at start.</summary>
    public class ClientContextSettings
    {
        public bool ShouldHardRemoveConfigOnStart { get; set; }
    }
}
