using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding
{
	/// <summary>
	/// The server's real-time channels: each channel's live object by id, their start, stop and
	/// removal, and the events of a channel being started or stopped.
	/// </summary>
	public interface IRtChannelsController
	{
		event Action<Guid> RtChannelStoped;

		event Action<Guid> RtChannelStarted;

		bool IsRealTimeCameraChannelExist(Guid channelId);

		RealTimeCameraChannel GetRealTimeCameraChannel(Guid channelId);

		IEnumerable<RealTimeCameraChannel> GetAllRealTimeCameraChannels();

		/// <summary>Makes the live channel of a channel of the config (stopped: its streams open on start).</summary>
		void AddRtChannel(Guid channelId);

		void StartRtChannel(Guid channelId);

		void StopRtChannel(Guid channelId);

		void RemoveRtChannel(Guid channelId);
	}
}
