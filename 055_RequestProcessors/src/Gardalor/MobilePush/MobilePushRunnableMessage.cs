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

namespace Gardalor.MobilePush
{
    /// <summary>A push message queued for sending, with how far it goes (this server's users, or also the other servers').</summary>
    [Serializable]
    public class MobilePushRunnableMessage : MobilePushMessage
    {
        public MobilePushSendType SendType { get; set; }
    }
}
