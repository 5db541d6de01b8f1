/*
 * JSON wrapper that puts ErrorParams under an "error" property.
 */
using System;
using System.Text.Json.Serialization;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    class ErrorResponse
    {
        [JsonPropertyName("error")]
        public ErrorParams ErrorParams { get; set; }
    }
}
