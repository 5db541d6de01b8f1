using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Gardalor.Network.WebSockets.Dto
{
    /// <summary>
    /// Represents an event's data format.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    internal enum EventFormat
    {
        /// <summary>
        /// The event's data is represented as the DTO-objects.
        /// </summary>
        Dto = 0,

        /// <summary>
        /// The event's data consists of the camera's raw bytes or sound as a PCM chunk.
        /// </summary>
        Raw
    }
}
