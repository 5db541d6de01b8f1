/*
 * Wraps a group Guid as an object with a single id key.
 */
using System;
using EventAttachments;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.Types.RestTypes
{
    [Serializable]
    [ApiContract]
    public class GroupId
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }
    }
}
