/*
 * Error detail serialized as the JSON properties "message" and "reason", which ErrorResponse nests
 * under "error".
 */
using System;
using System.Text.Json.Serialization;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    class ErrorParams
    {
        [JsonPropertyName("message")]
        public string Message { get; set; }

        [JsonPropertyName("reason")]
        public ErrorReason Reason { get; set; }
    }
}
