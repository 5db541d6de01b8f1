using System;
using System.Collections.Generic;
using LocalStreamTypes = AnalystConfiguration.ChannelStreamTypes;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    /// <summary>
    /// The server channel's stream statistics (029 ChannelStatistics) as the PTZ handler reads them:
    /// by its stream names, and the frame size of a stream, which the channel's statistics do not
    /// keep (frame counts and bitrates only): none is known.
    /// </summary>
    public static class StreamStatisticsExtensions
    {
        public static bool TryGetStreamStatistics(this ChannelStatistics statistics, LocalStreamTypes type, out StreamStatistics streamStatistics)
        {
            streamStatistics = null;
            var stream = type.ToChannelStream();
            return stream != null && statistics.TryGetStreamStatistics(stream.Value, out streamStatistics);
        }

        public static bool TryGetStreamSize(this StreamStatistics statistics, out StreamSize size)
        {
            size = null;
            return false;
        }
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
