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
    /// <summary>The RTSP archive session's search over a channel's video archive (ArchiveCamera's, with the servers' URLs it is given).</summary>
    public class ArchiveSearchChannel : ArchiveCamera
    {
        public ArchiveSearchChannel(ArchiveFramesReceiverFabric fabric, Guid channelId, User user, ServerUrls serverUrls, bool withEvents)
            : base(fabric, channelId, user, serverUrls, withEvents)
        {
        }
    }
}
