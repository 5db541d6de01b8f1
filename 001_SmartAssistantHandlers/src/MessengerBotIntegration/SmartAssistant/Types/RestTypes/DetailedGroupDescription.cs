/*
 * Adds a color to a group description; Order 0 places color after the inherited fields, which use
 * Order -1.
 */
using System;
using EventAttachments;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.Types.RestTypes
{
    [Serializable]
    [ApiContract]
    public class DetailedGroupDescription : ShortGroupDescription
    {
        [JsonProperty("color", Order = 0)]
        public string Color { get; set; }
    }
}
