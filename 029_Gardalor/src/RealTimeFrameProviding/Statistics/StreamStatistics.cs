using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.IpDevices;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
	/// <summary>
	/// What came on one stream of a channel: its frames (count, bytes) and the average over the last 5 s
	/// (frames kept for that window only).
	/// </summary>
	[Serializable]
	public class StreamStatistics
	{
		private static readonly TimeSpan Window = TimeSpan.FromSeconds(5);
		private readonly Queue<KeyValuePair<DateTime, int>> _recent = new Queue<KeyValuePair<DateTime, int>>();

		public StreamStatistics(ChannelStreamTypes streamType)
		{
			StreamType = streamType;
		}

		public ChannelStreamTypes StreamType { get; }

		public long FramesCount { get; private set; }

		public long TotalBytes { get; private set; }

		public DateTime LastFrameTimeUtc { get; private set; }

		private StreamSizeStatistic _size;

		/// <summary>The stream's picture size; false until a frame that gives it came (RealTimeCameraChannel reads it from JPEG pictures).</summary>
		public bool TryGetStreamSize(out StreamSizeStatistic size)
		{
			size = _size;
			return size != null;
		}

		public void SetStreamSize(int width, int height)
		{
			var size = _size?.Size;
			if (size == null || size.rXXJBSMeYUs != width || size.kfBJBLxGB5x != height)
				_size = new StreamSizeStatistic { Size = new StreamFrameSize { rXXJBSMeYUs = width, kfBJBLxGB5x = height } };
		}

		/// <summary>Takes a frame of the stream: its size in bytes and when it came (UTC).</summary>
		public void AddFrame(DateTime timeUtc, int bytes)
		{
			lock (_recent)
			{
				FramesCount++;
				TotalBytes += bytes;
				LastFrameTimeUtc = timeUtc;
				_recent.Enqueue(new KeyValuePair<DateTime, int>(timeUtc, bytes));
				while (_recent.Peek().Key < timeUtc - Window)
					_recent.Dequeue();
			}
		}

		/// <summary>The stream's bytes per second over the last 5 s (now); false when no frame came in that time.</summary>
		public bool TryGetAvgFrameBitrate5Sec(out double bytesPerSecond)
		{
			lock (_recent)
			{
				var since = DateTime.UtcNow - Window;
				var bytes = _recent.Where(f => f.Key >= since).Sum(f => (long)f.Value);
				bytesPerSecond = bytes / Window.TotalSeconds;
				return _recent.Any(f => f.Key >= since);
			}
		}
	}
}
