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
    [Serializable]
    public class MotionDetectedEvent : Gardalor.RealTimeFrameProviding.RawEvent
    {
        public DateTime StartMotionTimeUtc { get; set; }
        public DateTime EndMotionTimeUtc { get; set; }
    }
}
