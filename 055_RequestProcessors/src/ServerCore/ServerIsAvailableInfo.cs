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

namespace ServerCore
{
    [Serializable]
    public class ServerIsAvailableInfo
    {
        public Guid ServerId { get; set; }
        public bool IsActive { get; set; }
        public bool IsApplyingSingleServerConfig { get; set; }
        public bool IsErrorInFramesSaving { get; set; }
    }
}
