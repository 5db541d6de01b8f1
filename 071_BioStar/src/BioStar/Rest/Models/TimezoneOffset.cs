/*
 * Holds an event's timezone parts half, hour and negative as raw, unconverted strings.
 */
using Newtonsoft.Json;

namespace BioStar.Rest.Models
{
    public class TimezoneOffset
    {
        [JsonProperty("half")]
        public string Half { get; set; }

        [JsonProperty("hour")]
        public string Hour { get; set; }

        [JsonProperty("negative")]
        public string Negative { get; set; }
    }
}
