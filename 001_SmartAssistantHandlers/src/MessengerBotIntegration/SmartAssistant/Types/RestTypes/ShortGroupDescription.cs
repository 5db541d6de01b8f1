/*
 * Summarizes a group: id, external id, name, an optional intercept flag and the modification time,
 * each with Order -1 so that subclass fields follow.
 */
using System;
using EventAttachments;
using Newtonsoft.Json;
using SmartAssistantHandlers;

namespace MessengerBotIntegration.SmartAssistant.Types.RestTypes
{
    [Serializable]
    [ApiContract]
    public class ShortGroupDescription
    {
        [JsonProperty("id", Order = -1)]
        public Guid Id { get; set; }

        [JsonProperty("external_id", Order = -1)]
        public string ExternalId { get; set; }

        [JsonProperty("name", Order = -1)]
        public string Name { get; set; }

        /// <summary>
        /// The flag is nullable, so a missing or null intercept stays distinct from false.
        /// </summary>
        [JsonProperty("intercept", Order = -1)]
        public bool? Intercept { get; set; }

        /// <summary>
        /// The time is written and read with CustomIsoDateTimeConverter's fixed format rather than
        /// Json.NET's default date format.
        /// </summary>
        [JsonProperty("modification_time", Order = -1)]
        [JsonConverter(typeof(CustomIsoDateTimeConverter))]
        public DateTime ModificationTimeUtc { get; set; }
    }
}
