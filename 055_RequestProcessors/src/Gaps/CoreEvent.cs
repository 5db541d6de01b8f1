using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.Archiving;
using Logging;
using ServerCore;
using Gardalor.ClientServer.Rtsp.Responses;
using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding
{
    public class CoreEvent
    {
        public RawEvent RawEvent { get; set; }
        public Guid ChannelId { get; set; }
        public EventCategories EventCategory { get; set; }
        public EventInitiator EventInitiator { get; set; }
        public bool SystemEventId { get; set; }
    }
}
