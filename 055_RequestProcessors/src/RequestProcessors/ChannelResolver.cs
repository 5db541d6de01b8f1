/*
 * Looks up a stream in the registry by channel number when the request gave one, and by channel id
 * otherwise.
 */
using Logging;

namespace RequestProcessors
{
	class ChannelResolver
	{
		public static ChannelInfo2 ResolveChannel(RequestParameters parameters, IStreamRegistry channelsReader)
		{
			if (parameters.GetChannelNumber().HasValue)
			{
				return channelsReader.FindStream(parameters.GetChannelNumber().Value);
			}
			return channelsReader.FindStream(parameters.ChannelId);
		}
	}
}
