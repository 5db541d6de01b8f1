using Gardalor;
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

namespace RequestProcessors
{
    public class RealTimeCameraChannel
    {
        public SecChannel ChDef { get; set; }
        public Guid ChannelId { get; set; }
        public object CameraService { get; set; }
        public object EventReceiver { get; set; }
    }
}
