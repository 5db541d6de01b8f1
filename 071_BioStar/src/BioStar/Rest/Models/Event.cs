/*
 * Maps one event JSON object onto typed properties through Newtonsoft.Json attributes. Nested
 * objects become Device, a Door list, EventType, TimezoneOffset, User and UserGroup instances,
 * while values such as is_dst and temperature stay raw strings. EventParser builds it when the
 * top-level key is Event.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace BioStar.Rest.Models
{
    /// <summary>
    /// The debugger summary reads three nested objects, so a null one shows an evaluation error
    /// instead of text.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{EventTypeId.Name} {DeviceId.Name} {UserIdentifier.Name}")]
    public class Event : EventBase
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("event_type_id")]
        public EventType EventTypeId { get; set; }

        [JsonProperty("index")]
        public string Index { get; set; }

        [JsonProperty("datetime")]
        public DateTime Datetime { get; set; }

        [JsonProperty("server_datetime")]
        public DateTime ServerDatetime { get; set; }

        [JsonProperty("device_id")]
        public Device DeviceId { get; set; }

        [JsonProperty("door_id_list")]
        public List<Door> DoorIdList { get; set; }

        [JsonProperty("parameter")]
        public string Parameter { get; set; }

        [JsonProperty("is_dst")]
        public string IsDst { get; set; }

        [JsonProperty("timezone")]
        public TimezoneOffset Timezone { get; set; }

        [JsonProperty("temperature")]
        public string Temperature { get; set; }

        [JsonProperty("user_id_name")]
        public string UserIdName { get; set; }

        /// <summary>
        /// Here user_id holds an object, unlike SessionTimeoutEvent, where the same key is a plain
        /// string.
        /// </summary>
        [JsonProperty("user_id")]
        public User UserIdentifier { get; set; }

        [JsonProperty("user_group_id")]
        public UserGroup UserGroupIdentifier { get; set; }
    }
}
