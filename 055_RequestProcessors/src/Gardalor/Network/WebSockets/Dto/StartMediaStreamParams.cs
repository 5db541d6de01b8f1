/*
 * Parameters for starting a media stream: the camera id plus nested display, video, sound and
 * archive settings, each under its own camelCase key.
 */
using System;
using Gardalor.BaseSource;
using Logging;
using Newtonsoft.Json;

namespace Gardalor.Network.WebSockets.Dto
{
    [Serializable]
    [ClientData]
    internal class StartMediaStreamParams
    {
        [JsonProperty(PropertyName = "cameraId")]
        public Guid CameraId { get; set; }

        /// <summary>
        /// JSON keys use the long form "...Parameters" while the properties use "Params"; clients
        /// must send the key, not the property name.
        /// </summary>
        [JsonProperty(PropertyName = "displayParameters")]
        public DisplayParams DisplayParams { get; set; }

        [JsonProperty(PropertyName = "videoStreamParameters")]
        public VideoStreamParams VideoStreamParams { get; set; }

        [JsonProperty(PropertyName = "soundStreamParameters")]
        public SoundStreamParams SoundStreamParams { get; set; }

        [JsonProperty(PropertyName = "archiveParameters")]
        public ArchiveParams ArchiveParams { get; set; }
    }
}
