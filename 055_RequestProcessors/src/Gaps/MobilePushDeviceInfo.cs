using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using System;
using System.Collections.Generic;

namespace Gardalor
{
    public class MobilePushDeviceInfo
    {
        public string DeviceName { get; set; }
        public bool UserName { get; set; }
        public bool MobileOs { get; set; }
        public bool Token { get; set; }
        public Guid DeviceId { get; set; }
    }
}
