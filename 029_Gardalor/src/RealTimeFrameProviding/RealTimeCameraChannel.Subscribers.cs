using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.IpDevices;

namespace Gardalor.RealTimeFrameProviding
{
	public partial class RealTimeCameraChannel
	{
		private readonly Dictionary<ChannelStreamTypes, Dictionary<Guid, DateTime>> _frameQueueAttachTimes =
			new Dictionary<ChannelStreamTypes, Dictionary<Guid, DateTime>>();

		/// <summary>Whether a queue attached to the stream has stayed attached for at least the given seconds.</summary>
		public bool AnyLongLivedSubscriber(ChannelStreamTypes streamType, double seconds)
		{
			lock (_sync)
			{
				if (!_frameQueues.TryGetValue(streamType, out var queues) || !_frameQueueAttachTimes.TryGetValue(streamType, out var times))
					return false;
				var now = DateTime.UtcNow;
				return queues.Keys.Any(workerId => times.TryGetValue(workerId, out var attached) && (now - attached).TotalSeconds >= seconds);
			}
		}

		/// <summary>Notes when the worker's queue was attached to the stream (a replaced queue keeps the first time); called under _sync.</summary>
		private void NoteFrameQueueAttached(ChannelStreamTypes streamType, Guid workerId, bool attached)
		{
			if (!_frameQueueAttachTimes.TryGetValue(streamType, out var times))
				_frameQueueAttachTimes[streamType] = times = new Dictionary<Guid, DateTime>();
			if (!attached)
				times.Remove(workerId);
			else if (!times.ContainsKey(workerId))
				times[workerId] = DateTime.UtcNow;
		}
	}
}
