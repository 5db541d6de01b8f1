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
			if (frame == null)
				return;
			var pixels = frame.UndecodedRefData?.GetPixels();
			var statistics = _statistics.GetOrAddStreamStatistics(streamType);
			statistics.AddFrame(DateTime.UtcNow, pixels?.Length ?? 0);
			if (TryReadJpegSize(pixels, out int width, out int height))
				statistics.SetStreamSize(width, height);
		}

		/// <summary>A JPEG picture's size from its frame header (SOF0..SOF2); false for other frames.</summary>
		private static bool TryReadJpegSize(byte[] data, out int width, out int height)
		{
			width = height = 0;
			if (data == null || data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
				return false;
			for (int i = 2; i + 9 <= data.Length && data[i] == 0xFF;)
			{
				byte marker = data[i + 1];
				if (marker >= 0xC0 && marker <= 0xC2)
				{
					height = (data[i + 5] << 8) | data[i + 6];
					width = (data[i + 7] << 8) | data[i + 8];
					return width > 0 && height > 0;
				}
				i += 2 + ((data[i + 2] << 8) | data[i + 3]);
			}
			return false;
		}
	}
}
