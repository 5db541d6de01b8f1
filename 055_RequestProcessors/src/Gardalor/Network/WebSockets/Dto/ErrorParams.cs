/*
 * The body of an error reply: a text message and an ErrorReason, written under the keys message
 * and reason.
 */
using System;
using Logging;

namespace Gardalor.Network.WebSockets.Dto
{
    [ClientData]
    [Serializable]
    class ErrorParams
    {
        [Newtonsoft.Json.JsonProperty("message")]
        public string Message { get; set; }

        [Newtonsoft.Json.JsonProperty("reason")]
        public ErrorReason Reason { get; set; }
    }
}
