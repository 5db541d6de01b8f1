using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;

namespace ServerCore
{
    /// <summary>The server's running channels as the request processors reach them.</summary>
    public class ChannelProvider
    {
        /// <summary>The channel's real-time object on this server, or null when it runs no such channel.</summary>
        public RealTimeCameraChannel GetRealTimeCameraChannel(Guid channelId, AppEnvironment.ClientData requester) =>
            ServerCoreAccessor.GetRealTimeCamera(channelId);
    }
}
