using System;
using System.Collections.Generic;
using LocalStreamTypes = AnalystConfiguration.ChannelStreamTypes;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    /// <summary>
    /// The server channel's stream statistics (029 ChannelStatistics) as the PTZ handler reads them:
    /// by its stream names (a stream's frame size is 029's TryGetStreamSize).
    /// </summary>
    public static class StreamStatisticsExtensions
    {
        public static bool TryGetStreamStatistics(this ChannelStatistics statistics, LocalStreamTypes type, out StreamStatistics streamStatistics)
        {
            streamStatistics = null;
            var stream = type.ToChannelStream();
            return stream != null && statistics.TryGetStreamStatistics(stream.Value, out streamStatistics);
        }
    }
}
