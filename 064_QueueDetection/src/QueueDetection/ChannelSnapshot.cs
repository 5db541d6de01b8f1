/*
 * Immutable record of one channel at one moment: the channel id, the detected persons and the
 * time. The persons list is stored as passed in, and GetZones returns that same list.
 */
using System;
using System.Collections.Generic;

namespace QueueDetection
{
internal sealed class ChannelSnapshot
{
	private readonly Guid id;

	private readonly IReadOnlyList<DetectedPerson> zones;

	private readonly DateTime timestamp;

	public Guid GetId()
	{
		return id;
	}

	public IReadOnlyList<DetectedPerson> GetZones()
	{
		return zones;
	}

	public DateTime GetTimestamp()
	{
		return timestamp;
	}

	public ChannelSnapshot(Guid channelId, IReadOnlyList<DetectedPerson> persons, DateTime time)
	{
		id = channelId;
		zones = persons;
		timestamp = time;
	}
}
}
