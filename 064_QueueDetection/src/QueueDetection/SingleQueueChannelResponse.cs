/*
 * Builds the body for one queue channel. It fetches that channel's zones from the repository and
 * maps each zone to its id, name and current count. The channel id and name are the ones the route
 * handler supplied.
 */
using System;
using System.Linq;
using Gardalor.Rest.Exceptions;
using QueueCounter.Server;
using QueueCounter.Server.Rest.JsonObjects;

namespace QueueDetection
{
internal class SingleQueueChannelResponse : PluginHost.RestResponse
{
	private readonly QueueChannelRepository repository;

	private readonly Guid channelId;

	private readonly string channelName;

	public SingleQueueChannelResponse(QueueChannelRepository channelRepository, Guid id, string name)
	{
		repository = channelRepository;
		channelId = id;
		channelName = name;
	}

	public override object Execute()
	{
		System.Collections.Generic.IReadOnlyList<QueueZone> readOnlyList = repository.GetZones(channelId);
		// When there is no zone list, an exception object is returned as the body rather than
		// thrown.
		if (readOnlyList == null)
		{
			return new RestUnknownException("queue counting module is not enabled on the channel");
		}
		// The projection is lazy, so the counts are read when the body is serialized.
		System.Collections.Generic.IEnumerable<QueueZoneData> zones = from a in readOnlyList
			select new QueueZoneData
			{
				Id = a.GetId(),
				Name = a.GetName(),
				Count = a.GetCurrentCount()
			};
		return new QueueChannelData
		{
			Id = channelId,
			Name = channelName,
			Zones = zones
		};
	}
}
}
