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
    /// <summary>A push message: the users whose devices get it, and what it tells of (event, server, channel, text, time).</summary>
    [Serializable]
    public class MobilePushMessage
    {
        public List<Gardalor.Config.User> UsersToSend { get; set; } = new List<Gardalor.Config.User>();
        public string InitiatorName { get; set; }
        public string EventType { get; set; }
        public string ServerId { get; set; }
        public string ChannelId { get; set; }
        public string ChannelName { get; set; }
        public string MessageToSend { get; set; }
        public DateTime DateTime { get; set; }
    }
}
