/*
 * Describes an event kind from the nested event_type_id object: code, name, description and alert
 * settings. All of them are kept as strings, including the enable_alert and alertable flags.
 */
using Newtonsoft.Json;

namespace BioStar.Rest.Models
{
    public class EventType
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("enable_alert")]
        public string EnableAlert { get; set; }

        [JsonProperty("alertable")]
        public string Alertable { get; set; }

        [JsonProperty("alert_name")]
        public string AlertName { get; set; }

        [JsonProperty("alert_message")]
        public string AlertMessage { get; set; }
    }
}
