using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
	/// <summary>
	/// The server state kept across restarts: the analyser state of each channel.
	/// </summary>
	[Serializable]
	public class ServerStateSaveable
	{
		public List<Tuple<Guid, ChannelAnalyserState>> ChannelsStates { get; set; } = new List<Tuple<Guid, ChannelAnalyserState>>();

		/// <summary>
		/// The channel's state; a new one is added for a channel that has none.
		/// </summary>
		public ChannelAnalyserState GetChannelAnalyserState(Guid channelId)
		{
			foreach (var item in ChannelsStates)
			{
				if (item.Item1 == channelId)
					return item.Item2;
			}
			var state = new ChannelAnalyserState();
			ChannelsStates.Add(Tuple.Create(channelId, state));
			return state;
		}
	}

	/// <summary>
	/// Saved analyser state of one channel: the PTZ tour it runs and where in the tour it is.
	/// </summary>
	[Serializable]
	public class ChannelAnalyserState
	{
		public Guid ActiveTourId { get; set; }

		public int LastTourPosition { get; set; }
	}
}
