/*
 * JSON body for one zone: its id, its name and the count taken from the zone's current count.
 */
using System;
using Newtonsoft.Json;

namespace QueueCounter.Server.Rest.JsonObjects
{
[Serializable]
[PluginHost.JsonContract]
internal class QueueZoneData
{
	[JsonProperty("id")]
	public Guid Id { get; set; }

	[JsonProperty("name")]
	public string Name { get; set; }

	[JsonProperty("count")]
	public int Count { get; set; }
}
}
