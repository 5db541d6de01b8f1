using System;
using FtpFileSync;
using Newtonsoft.Json;

namespace Lanviza.Lanviza.Jsons
{
    public class LanvizaEventDto
    {
        /// <summary>
        /// The ids arrive as numbers here, while LanvizaRawEvent stores them as strings, so they
        /// have to be converted when copied across.
        /// </summary>
        [JsonProperty("id_event")]
        public int EventId { get; set; }

        [JsonProperty("date_time")]
        [JsonConverter(typeof(DateTimeFormatConverter))]
        public DateTime DateTime { get; set; }

        [JsonProperty("id_object")]
        public int ObjectId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("type")]
        public int Type { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
