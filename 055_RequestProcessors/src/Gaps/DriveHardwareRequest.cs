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
    public class DriveHardwareRequest : ServerRequest
    {
        public DriveHardwareRequest Action { get; set; }
        public object SetDriveHardwaresAction { get; set; }
        public string DriveName { get; set; }
    }
}
