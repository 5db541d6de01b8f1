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
    /// <summary>What an archive export reads: a channel's recorded video frames within an interval, in time order.</summary>
    public abstract class ExportOptions
    {
        public abstract IEnumerable<RawFrameWrapper> ReadFrames(Guid channelId, DateTime from, DateTime to);
    }
}
