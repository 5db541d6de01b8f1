using System;
using System.Text.Json.Serialization;
using ArchiveEpisodesAgent.WebSockets;

namespace Gardalor.Network.WebSockets.Dto
{
    /// <summary>
    /// Дто, описывающий успешный ответ 
    /// </summary>
    [Serializable]
    internal class SuccessResponse
    {
        /// <summary>
        /// Свойство успешного ответа
        /// </summary>
        [JsonPropertyName("success")]
        public SuccessParams SuccessParams { get; set; }
    }
}
