/*
 * Represents a user record with id, name, password hash, blocked flag and user group id, keyed in
 * JSON by the same PascalCase names as the properties.
 */
using System;
using EventAttachments;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.Types.RestTypes
{
    [ApiContract]
    [Serializable]
    public class User
    {
        [JsonProperty("Id")]
        public Guid Id { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("PassHash")]
        public string PassHash { get; set; }

        [JsonProperty("IsBlocked")]
        public bool IsBlocked { get; set; }

        [JsonProperty("UserGroup")]
        public Guid UserGroup { get; set; }
    }
}
