using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;
using ServerCore;

namespace ServerCore
{
    [Serializable]
    public class ChannelStatisticsRequest : ServerRequest
    {
        public ChannelStatisticsRequest()
        {
        }

        /// <summary>The statistics of a channel's streams, asked by a user (the gateway asks this way).</summary>
        public ChannelStatisticsRequest(ServerUrls serverUrls, Guid channelId, User user) : base(serverUrls, user?.GetAuthInfo())
        {
            ChannelId = channelId;
        }
    }
}
