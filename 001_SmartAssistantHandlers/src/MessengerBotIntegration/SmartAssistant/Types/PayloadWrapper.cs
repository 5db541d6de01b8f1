/*
 * Response envelopes that pair an HTTP status code and an error message with a typed payload; the
 * non-generic form carries only the status and the message.
 */
using System;
using System.Net;
using EventAttachments;
using Newtonsoft.Json;

namespace MessengerBotIntegration.SmartAssistant.Types
{
    [ApiContract]
    [Serializable]
    public class PayloadWrapper<TPayloadType>
    {
        [JsonProperty("Payload")]
        public TPayloadType Payload { get; set; }

        /// <summary>
        /// Code and ErrorMessage have no JsonProperty, so Json.NET uses the property names as their
        /// JSON keys.
        /// </summary>
        public HttpStatusCode Code { get; set; }

        public string ErrorMessage { get; set; }
    }

    [ApiContract]
    [Serializable]
    public class PayloadWrapper
    {
        public HttpStatusCode Code { get; set; }

        public string ErrorMessage { get; set; }
    }
}
