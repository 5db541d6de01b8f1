/*
 * Serializable per-stream statistics entry for the list held by CameraStatisticsDto: which stream
 * it is, its status and its resolution.
 */
using System;
using Gardalor.IpDevices.Util;
using Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Gardalor.ClientServer.Dto
{
    [Serializable]
    [ClientData]
    public class StreamStatisticsDto
    {
        public StreamStatisticsDto(StreamTypes streamType, StreamsStatisticsStatus status, Resolution resolution)
        {
            StreamType = streamType;
            Resolution = resolution;
            Status = status;
        }

        /// <summary>
        /// Both enum properties use StringEnumConverter, so clients get member names such as the
        /// stream type's name instead of integer values.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public StreamTypes StreamType { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public StreamsStatisticsStatus Status { get; set; }

        public Resolution Resolution { get; set; }
    }
}
