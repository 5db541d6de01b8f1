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
    /// <summary>A channel's streams as the server measured them.</summary>
    [Serializable]
    public class CameraStreamsInfo
    {
        public CameraStreamsInfo(Guid channelId, Gardalor.RealTimeFrameProviding.Statistics.ChannelStatistics channelStatistics)
        {
            ChannelId = channelId;
            ChannelStatistics = channelStatistics;
        }

        public Guid ChannelId { get; }
        public Gardalor.RealTimeFrameProviding.Statistics.ChannelStatistics ChannelStatistics { get; }
    }
}
