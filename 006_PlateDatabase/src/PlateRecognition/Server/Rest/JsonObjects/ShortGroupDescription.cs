/*
 * Group DTOs. The short form is what CarGroupsHandler.Get lists, and it has no color. The detailed
 * form adds color as an eight-digit ARGB hex string and serves as both the body and the reply of
 * Post.
 */
using System;
using Framework;
using Newtonsoft.Json;

namespace PlateRecognition.Server.Rest.JsonObjects
{
#pragma warning disable 1591 // disable warning about non specified _description fields
    [Serializable]
    [JsonDto]
    internal class ShortGroupDescription
    {
        [JsonProperty("id", Order = -1)] public Guid Id { get; set; }
        [JsonProperty("external_id", Order = -1)] public string? ExternalId { get; set; }
        [JsonProperty("name", Order = -1)] public string? Name { get; set; }
        /// <summary>
        /// Nullable so that an absent value can be told apart; Post turns null into false before
        /// storing, and OpenBarrier is handled the same way.
        /// </summary>
        [JsonProperty("intercept", Order = -1)] public bool? Intercept { get; set; }
        [JsonProperty("open_barrier", Order = -1)] public bool? OpenBarrier { get; set; }
        [JsonProperty("modification_time", Order = -1)] public DateTime ModificationTimeUtc { get; set; }
        [JsonProperty("external_sys_id", Order = -1)] public string? ExternalSysId { get; set; }
    }

#pragma warning disable 1591 // disable warning about non specified description fields
    [Serializable]
    [JsonDto]
    internal class DetailedGroupDescription : ShortGroupDescription
    {
        [JsonProperty("color", Order = 0)]
        public string? Color { get; set; }
    }
}
