/*
 * Holds what a client sends in order to authorize: credentials, a client Guid and a client type,
 * read from the JSON keys credentials, clientId and clientType.
 */
using System;
using System.ComponentModel;
using Gardalor.ClientServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Logging;

namespace Gardalor.Network.WebSockets.Dto
{
    [ClientData]
    [Serializable]
    public class AuthorizeParameters
    {
        [Newtonsoft.Json.JsonProperty("credentials")]
        public Gardalor.AuthInfo AuthInfo { get; set; }

        [Newtonsoft.Json.JsonProperty("clientId")]
        public Guid ClientId { get; set; }

        /// <summary>
        /// With DefaultValueHandling.Populate, a message that omits clientType gets RemoteViewer.
        /// The StringEnumConverter reads and writes the value as the enum member name rather than a
        /// number.
        /// </summary>
        [DefaultValue(ClientType.RemoteViewer)]
        [JsonConverter(typeof(StringEnumConverter))]
        [Newtonsoft.Json.JsonProperty("clientType", DefaultValueHandling = DefaultValueHandling.Populate)]
        public ClientType ClientType { get; set; }
    }
}
