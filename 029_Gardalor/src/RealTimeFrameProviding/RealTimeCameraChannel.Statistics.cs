using System;
using Gardalor.Frames;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding.Statistics;

namespace Gardalor.RealTimeFrameProviding
{
	public partial class RealTimeCameraChannel
	{
		private readonly ChannelStatistics _statistics = new ChannelStatistics();
		private ICameraService _measuredService;

		/// <summary>
		/// The statistics of the channel's streams: the frames its camera service sent. The channel measures from the
		/// first time they are asked for (and again from the next ask after its camera service changed).
		/// </summary>
		public ChannelStatistics GetStreamsStatistics()
		{
			lock (_sync)
			{
				if (_measuredService != _cameraService)
				{
					if (_measuredService != null)
						_measuredService.FrameReceived -= OnStatisticsFrame;
					_measuredService = _cameraService;
					if (_measuredService != null)
						_measuredService.FrameReceived += OnStatisticsFrame;
				}
			}
			return _statistics;
		}

		private void OnStatisticsFrame(ChannelStreamTypes streamType, RawFrame frame)
		{
			if (frame != null)
				_statistics.GetOrAddStreamStatistics(streamType).AddFrame(DateTime.UtcNow, frame.UndecodedRefData?.GetPixels()?.Length ?? 0);
		}
	}
}
