using System;
using System.Collections.Generic;
using ServerCore;

namespace Gardalor.Config
{
	/// <summary>Reads the channels of the config: each channel's settings with its bindings.</summary>
	public interface IChannelsConfigReader
	{
		IEnumerable<SecChannel> SecChannels { get; }

		/// <summary>The channel with this id, or null when the config has none.</summary>
		ChannelFullConfig FindChannelConfig(Guid channelId);
	}
}
