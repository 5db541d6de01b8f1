using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
namespace Gardalor.MobilePush
{
    /// <summary>Whom a mobile push message goes to.</summary>
    public enum MobilePushSendType
    {
        MobilePushSend,
        UsersOnly,
        UsersThenServers,
        /// <summary>The bot's push notifications (001 SendPushNotificationsHandler): to this server's users' devices.</summary>
        AsText = UsersOnly
    }
}

namespace ServerCore
{
    /// <summary>What a watchdog request asks of the server's watchdog.</summary>
    public enum WatchdogRequestAction
    {
        GetStatus,
        GetExecPath,
        RestartPort
    }
}
