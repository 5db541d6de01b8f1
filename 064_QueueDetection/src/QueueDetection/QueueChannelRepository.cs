/*
 * Reads queue data from the host. It finds the channels that run the queue analyst, and it fetches
 * one channel's zone list from the analyst service by channel id and analyst id.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QueueDetection
{
internal class QueueChannelRepository
{
	private static readonly Guid QueueAnalystId = Guid.Parse("35FC4843-AE5F-4954-8C38-B899224ED576");

	private readonly PluginHost.ServerContext serverContext;

	private IEnumerable<PluginHost.ChannelInfo> analystChannels;

	public QueueChannelRepository(PluginHost.ServerContext context)
	{
		serverContext = context;
	}

	public IReadOnlyList<QueueZone> GetZones(Guid channelId)
	{
		// The as cast gives null when the returned data is not a zone list.
		// SingleQueueChannelResponse treats that null as the module not being enabled.
		return serverContext.GetAnalystService().GetAnalystData(channelId, QueueAnalystId, new NoArguments()) as IReadOnlyList<QueueZone>;
	}

	public IEnumerable<PluginHost.ChannelInfo> GetAnalystChannels()
	{
		PluginHost.Configuration configuration = serverContext.GetConfiguration();
		// The filter is lazy and runs each time the result is enumerated. Channels that are
		// disabled or lack the queue analyst are dropped, and the query is also kept in
		// analystChannels.
		return analystChannels = configuration.GetChannels()
			.Where((PluginHost.ChannelInfo c) => c.AttachedAnalysts.Contains(QueueAnalystId))
			.Where((PluginHost.ChannelInfo c) => !c.IsDisabled);
	}
}
}
