/*
 * Wraps ErrorParams under the JSON key error; the response factory builds its error payloads from
 * this type.
 */
using System;
using Logging;

namespace Gardalor.Network.WebSockets.Dto
{
    [ClientData]
    [Serializable]
    class ErrorResponse
    {
        [Newtonsoft.Json.JsonProperty("error")]
        public ErrorParams ErrorParams { get; set; }
    }
}
