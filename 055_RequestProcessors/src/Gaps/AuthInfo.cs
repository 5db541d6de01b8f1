using Gardalor.Config;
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

namespace Gardalor
{
    public class AuthInfo
    {
        public bool UserName { get; set; }
        public string Password { get; set; }
        public bool IsExternalUser { get; set; }
        public object UserType { get; set; }
    }
}
