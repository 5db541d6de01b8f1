/*
 * Serializable JSON body for one queue channel: its id and name plus the list of its zones, each
 * carrying a count.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace QueueCounter.Server.Rest.JsonObjects
{
[Serializable]
[PluginHost.JsonContract]
internal class QueueChannelData
{
	[JsonProperty("id")]
	public Guid Id { get; set; }

	[JsonProperty("name")]
	public string Name { get; set; }

	[JsonProperty("zones")]
	public IEnumerable<QueueZoneData> Zones { get; set; }
}
}
