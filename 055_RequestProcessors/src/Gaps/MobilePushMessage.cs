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
    public class MobilePushMessage
    {
        public bool UsersToSend { get; set; }
        public string InitiatorName { get; set; }
        public object EventType { get; set; }
        public Guid ServerId { get; set; }
        public Guid ChannelId { get; set; }
        public bool ChannelName { get; set; }
        public bool MessageToSend { get; set; }
        public object DateTime { get; set; }
    }
}
