/*
 * Pairs a request id with a response body that is kept as a raw string under the Response key.
 */
using System;
using EventAttachments;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.Types
{
    [Serializable]
    [ApiContract]
    public class ServerResponse
    {
        public Guid RequestId { get; set; }

        [JsonProperty("Response")]
        public string ResponsePayload { get; set; }
    }
}
