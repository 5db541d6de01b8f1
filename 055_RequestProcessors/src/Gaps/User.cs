using Gardalor;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using Gardalor.ClientServer.Rtsp.Responses;
using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    public class User
    {
        public UserGroup Group { get; set; }
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public bool Id { get; set; }
        public string UserName { get; set; }
        public bool IsExternal { get; set; }
    }
}
