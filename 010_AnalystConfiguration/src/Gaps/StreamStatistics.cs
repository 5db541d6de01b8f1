using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    [Serializable]

    public class StreamStatistics
    {
        public StreamSize LastFrameSize { get; set; }

        public bool TryGetStreamSize(out StreamSize size)
        {
            size = LastFrameSize;
            return size != null;
        }
    }

    /// <summary>The statistics of a channel's streams.</summary>
    public class StreamsStatistics
    {
        private readonly Dictionary<AnalystConfiguration.ChannelStreamTypes, StreamStatistics> _streams = new Dictionary<AnalystConfiguration.ChannelStreamTypes, StreamStatistics>();

        public void Set(AnalystConfiguration.ChannelStreamTypes type, StreamStatistics statistics) => _streams[type] = statistics;

        public bool TryGetStreamStatistics(AnalystConfiguration.ChannelStreamTypes type, out StreamStatistics statistics) => _streams.TryGetValue(type, out statistics);
    }

    /// <summary>A frame size as the stream statistics give it.</summary>
    public class StreamSize
    {
        public FrameSize Size { get; set; } = new FrameSize();
    }

    public class FrameSize
    {
        public int rXXJBSMeYUs { get; set; }
        public int kfBJBLxGB5x { get; set; }
    }
}
