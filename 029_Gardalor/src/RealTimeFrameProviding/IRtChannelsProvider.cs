using System;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>
	/// Read side of the server's real-time channels: a channel's live object by id (null when it does
	/// not run on this server), and the events of channels being added, started and removed.
	/// </summary>
	public interface IRtChannelsProvider
	{
		RealTimeCameraChannel GetRealTimeCameraChannel(Guid channelId);

		event Action<Guid> RtChannelAdded;

		event Action<Guid> RtChannelStarted;

		event Action<Guid> RtChannelRemoved;
	}
}
