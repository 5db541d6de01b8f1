/*
 * Builds the body for the all-channels queue request. For each enabled channel with the queue
 * analyst attached, it asks the repository for that channel's zones and maps each zone to its id,
 * name and current count.
 */
using System.Collections.Generic;
using System.Linq;
using QueueCounter.Server.Rest.JsonObjects;

namespace QueueDetection
{
internal class AllQueueChannelsResponse : PluginHost.RestResponse
{
	private readonly QueueChannelRepository repository;

	public AllQueueChannelsResponse(QueueChannelRepository channelRepository)
	{
		repository = channelRepository;
	}

	public override object Execute()
	{
		IEnumerable<PluginHost.ChannelInfo> source = repository.GetAnalystChannels();
		List<QueueChannelData> channels = new List<QueueChannelData>();
		// The list is added to after it is handed to the wrapper, so the wrapper holds every
		// channel the loop adds.
		QueueChannelsData queueChannelsData = new QueueChannelsData
		{
			Channels = channels
		};
		foreach (PluginHost.ChannelInfo item in source)
		{
			// GetZones is called here, but the projection is lazy, so each count is read when
			// Zones is enumerated during serialization.
			IEnumerable<QueueZoneData> zones = from a in repository.GetZones(((PluginHost.ChannelBase)item).Id)
				select new QueueZoneData
				{
					Id = a.GetId(),
					Name = a.GetName(),
					Count = a.GetCurrentCount()
				};
			QueueChannelData channelData = new QueueChannelData
			{
				Id = ((PluginHost.ChannelBase)item).Id,
				Name = ((PluginHost.ChannelBase)item).Name,
				Zones = zones
			};
			channels.Add(channelData);
		}
		return queueChannelsData;
	}
}
}
