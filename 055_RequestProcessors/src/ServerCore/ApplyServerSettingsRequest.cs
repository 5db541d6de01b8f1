using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;
using ServerCore;

namespace ServerCore
{
    [Serializable]
    public class ApplyServerSettingsRequest : ServerRequest
    {
        public Gardalor.Config.ServerSettings ServerSettings { get; set; }
        public int ServerSettingsSchemaVersion { get; set; }
        public string Login { get; set; }
    }
}
