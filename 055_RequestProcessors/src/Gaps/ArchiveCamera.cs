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
    /// <summary>A search over one channel's archive for a user.</summary>
    public class ArchiveCamera : ArchiveSearcher
    {
        public ArchiveCamera(ArchiveFramesReceiverFabric fabric, Guid channelId, User user, object receiverParams, bool withEvents)
        {
            ChannelId = channelId;
        }

        public Guid ChannelId { get; }
    }
}
