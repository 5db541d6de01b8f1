using System;
using System.Collections.Generic;
using Gardalor.IpDevices;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
	/// <summary>The statistics of a channel's streams, by stream type (a stream no frame came on has none).</summary>
	[Serializable]
	public class ChannelStatistics
	{
		private readonly Dictionary<ChannelStreamTypes, StreamStatistics> _streams = new Dictionary<ChannelStreamTypes, StreamStatistics>();

		public StreamStatistics GetOrAddStreamStatistics(ChannelStreamTypes streamType)
		{
			lock (_streams)
			{
				if (!_streams.TryGetValue(streamType, out var statistics))
					_streams[streamType] = statistics = new StreamStatistics(streamType);
				return statistics;
			}
		}

		public bool TryGetStreamStatistics(ChannelStreamTypes streamType, out StreamStatistics statistics)
		{
			lock (_streams)
				return _streams.TryGetValue(streamType, out statistics);
		}
	}
}
