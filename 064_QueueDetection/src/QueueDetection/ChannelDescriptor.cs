/*
 * Immutable holder for a channel's name, id, host channel type and float scale. All four are set
 * once by the constructor and then only read through getters.
 */
using System;
using QueueCounter.Common;

namespace QueueDetection
{
internal sealed class ChannelDescriptor
{
	private readonly string name;

	private readonly Guid id;

	private readonly PluginHost.ChannelType channelType;

	private readonly float scale;

	public string GetName()
	{
		return name;
	}

	public Guid GetId()
	{
		return id;
	}

	public PluginHost.ChannelType GetChannelType()
	{
		return channelType;
	}

	public float GetScale()
	{
		return scale;
	}

	public ChannelDescriptor(string channelName, Guid channelId, PluginHost.ChannelType type, float channelScale)
	{
		name = channelName;
		id = channelId;
		channelType = type;
		scale = channelScale;
	}
}
}
