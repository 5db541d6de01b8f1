/*
 * Immutable pairing of a channel id with its license parameters, both fixed at construction and
 * exposed read-only.
 */
using Gardalor.Config;
using System;
namespace AnalystConfiguration
{
	internal class ChannelLicenseInfo
	{
		private readonly LicParams licParams;
		private readonly Guid channelId;
		public LicParams LicParams => licParams;
		public Guid ChannelId => channelId;
		public ChannelLicenseInfo(Guid channelId, LicParams licParams)
		{
			this.channelId = channelId;
			this.licParams = licParams;
		}
	}
}
