/*
 * JSON wrapper that puts SuccessParams under a "success" property for ResponseFactory.
 */
using ArchiveEpisodesAgent.WebSockets;
using System;
using System.Text.Json.Serialization;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    class SuccessResponse
    {
        [JsonPropertyName("success")]
        public SuccessParams SuccessParams { get; set; }
    }
}
