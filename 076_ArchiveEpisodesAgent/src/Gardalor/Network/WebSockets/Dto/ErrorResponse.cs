using System;
using System.Text.Json.Serialization;

namespace Gardalor.Network.WebSockets.Dto
{
    /// <summary>
    /// Дто, описывающий ответ об ошибке
    /// </summary>
    [Serializable]
    class ErrorResponse
    {
        /// <summary>
        /// Параметры ошибки
        /// </summary>
        [JsonPropertyName("error")]
        public ErrorParams ErrorParams { get; set; }
    }

    /// <summary>
    /// Параметры ошибки 
    /// </summary>
    [Serializable]
    internal class ErrorParams
    {
        /// <summary>
        /// Сообщение об ошибке
        /// </summary>
        [JsonPropertyName("message")]
        public string Message { get; set; }

        /// <summary>
        /// Причина ошибки
        /// </summary>
        [JsonPropertyName("reason")]
        public ErrorReason Reason { get; set; }
    }
}
