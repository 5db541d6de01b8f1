/*
 * Serializable camera-level statistics record: one camera ID, an overall status, and one
 * StreamStatisticsDto per stream.
 */
using System;
using System.Collections.Generic;
using Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Gardalor.ClientServer.Dto
{
    [Serializable]
    [ClientData]
    public class CameraStatisticsDto
    {
        public CameraStatisticsDto(Guid cameraId, StreamsStatisticsStatus status, List<StreamStatisticsDto> streamsStatistics)
        {
            CameraId = cameraId;
            Status = status;
            StreamsStatistics = streamsStatistics;
        }

        /// <summary>
        /// CameraId is the only property with a setter. Status and StreamsStatistics can be set
        /// only through the constructor.
        /// </summary>
        public Guid CameraId { get; set; }

        /// <summary>
        /// StringEnumConverter writes the status to JSON as its enum member name, not as a number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public StreamsStatisticsStatus Status { get; }

        public List<StreamStatisticsDto> StreamsStatistics { get; }
    }
}
