/*
 * Describes one video stream: enabled flag, format, extra parameters, rotation and roles, with
 * enum values written by name.
 */
namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    using System;
    using System.Collections.Generic;

    using Gardalor.Config;

    using Logging;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    [Serializable, ClientData]
    public class RestStreamSettings
    {
        public bool? VideoStreamEnabled;

        [JsonConverter(typeof(StringEnumConverter))]
        public VideoStreamFormats? VideoFormat;

        public string VideoAdditionalParams;

        [JsonConverter(typeof(StringEnumConverter))]
        public RotationModes? RotationMode;

        /// <summary>
        /// ItemConverterType applies StringEnumConverter to each list element, so every role
        /// appears as a name rather than a number.
        /// </summary>
        [JsonProperty(ItemConverterType = typeof(StringEnumConverter))]
        public List<CameraStreamRole> Roles;
    }
}
