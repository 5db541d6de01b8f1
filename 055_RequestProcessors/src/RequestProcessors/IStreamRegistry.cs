/*
 * Registry contract for channels: it reports connected, enabled and recording state, counts
 * channels, finds or removes a channel by id or index, authenticates users and loads the servers
 * config.
 */
namespace RequestProcessors
{
	using System;
	using Gardalor;
	using Gardalor.Config;
	using Logging;

	internal interface IStreamRegistry
	{
		bool IsConnected();

		bool IsEnabled();

		bool IsRecording();

		int ChannelCount();

		ChannelInfo2 FindStream(Guid channelId);

		ChannelInfo2 FindStream(int channelIndex);

		User Authenticate(string login, string password);

		/// <summary>
		/// Grants or revokes a user's access to one channel and reports the result as a boolean.
		/// </summary>
		bool SetUserAccess(User user, Guid channelId, bool allowed);

		VideoStreamFormats GetVideoFormats(ChannelInfo2 channel, StreamTypes streamType);

		/// <summary>
		/// The bool result tells whether a channel was found for the request parameters.
		/// </summary>
		bool TryGetStream(RequestParameters parameters, out ChannelInfo2 channel);

		bool RemoveStream(int channelIndex);

		bool RemoveStream(Guid channelId);

		ServersConfig LoadServersConfig();
	}
}
