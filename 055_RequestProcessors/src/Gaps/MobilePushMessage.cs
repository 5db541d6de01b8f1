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
    public class MobilePushMessage
    {
        public List<MobilePushDeviceInfo> UsersToSend { get; set; }
        public string InitiatorName { get; set; }
        public string EventType { get; set; }
        public string ServerId { get; set; }
        public string ChannelId { get; set; }
        public string ChannelName { get; set; }
        public string MessageToSend { get; set; }
        public DateTime DateTime { get; set; }
    }
}
