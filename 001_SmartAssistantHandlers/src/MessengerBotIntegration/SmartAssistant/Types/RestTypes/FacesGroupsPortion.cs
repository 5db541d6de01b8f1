/*
 * Represents one page of a group listing: the page's offset and portion size, the total count
 * across all pages, and the short group descriptions on the page.
 */
using System;
using System.Collections.Generic;
using EventAttachments;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.Types.RestTypes
{
    [Serializable]
    [ApiContract]
    public class FacesGroupsPortion
    {
        [JsonProperty("offset")]
        public int Offset { get; set; }

        [JsonProperty("portion")]
        public int Portion { get; set; }

        [JsonProperty("total_count")]
        public int TotalCount { get; set; }

        [JsonProperty("groups")]
        public IEnumerable<ShortGroupDescription> Groups { get; set; }
    }
}
