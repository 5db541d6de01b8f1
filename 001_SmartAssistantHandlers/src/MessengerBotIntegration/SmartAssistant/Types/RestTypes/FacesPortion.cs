/*
 * Represents one page of a person listing: the page's offset and portion size, the total count
 * across all pages, and the short person descriptions on the page.
 */
using System;
using System.Collections.Generic;
using EventAttachments;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.Types.RestTypes
{
    [Serializable]
    [ApiContract]
    public class FacesPortion
    {
        [JsonProperty("offset")]
        public int Offset { get; set; }

        [JsonProperty("portion")]
        public int Portion { get; set; }

        [JsonProperty("total_count")]
        public int TotalCount { get; set; }

        [JsonProperty("faces")]
        public IEnumerable<ShortPersonDescription> Faces { get; set; }
    }
}
