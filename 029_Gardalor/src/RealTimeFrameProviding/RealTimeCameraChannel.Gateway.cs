using System.Collections.Generic;
using System.Linq;
using Gardalor.IpDevices;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>
	/// What the mobile/web gateway (036) sets on the channels it opens for its clients: whether
	/// frames and events flow from the start, the channel's name and command processor, and the
	/// stream types it turns off (archive and, without sound, sound streams).
	/// </summary>
	public partial class RealTimeCameraChannel
	{
		private readonly HashSet<ChannelStreamTypes> _disabledStreamTypes = new HashSet<ChannelStreamTypes>();

		/// <summary>A channel that receives frames and/or processes events from the start.</summary>
		public RealTimeCameraChannel(bool receiveFrames, bool processEvents) : this()
		{
			if (receiveFrames)
				FullStartReceivingFrames();
			if (processEvents)
				StartEventsProcessing();
		}

		public string Name { get; set; }

		/// <summary>Carries the channel's commands (PTZ, manual recording) to its device; set by its owner.</summary>
		public object CommandProcessor { get; set; }

		/// <summary>Turns a stream type off: the queues attached to it are dropped.</summary>
		public void DisableStreamType(ChannelStreamTypes streamType)
		{
			lock (_sync)
			{
				_disabledStreamTypes.Add(streamType);
				_frameQueues.Remove(streamType);
			}
		}
	}
}
