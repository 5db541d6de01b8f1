using System;
using Gardalor.Config;
using Gardalor.RealTimeFrameProviding;
using Gardalor.IpDevices;
using ColorTools;

namespace AppServices
{
	/// <summary>Raw frames of one source (a channel), handed to every attached queue.</summary>
	public interface IRawFramesProvider
	{
		Guid SourceId { get; }

		void AttachFrameQueue(ChannelStreamTypes streamType, Guid workerId, IDataQueue<FrameRef> queue);

		void DetachFrameQueue(ChannelStreamTypes streamType, Guid workerId);
	}
}
