/*
 * Wraps the channel bodies so the all-channels response serializes as an object holding a
 * queue_channels array.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QueueCounter.Server.Rest.JsonObjects
{
[Serializable]
[PluginHost.JsonContract]
internal class QueueChannelsData
{
	[JsonProperty("queue_channels")]
	public List<QueueChannelData> Channels { get; set; }
}
}
