/*
 * Carries a channel's analytics settings as JSON. AnalyzeSettingsMapper fills it from a SecChannel
 * and applies it back, and a null field leaves the channel's value unchanged.
 */
namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    using System;

    using Gardalor.Config;

    using Logging;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    [Serializable, ClientData]
    public class RestAnalyzeSettings
    {
        public bool? MotionDetectorEnabled;

        public RestMotionDetectorSettings MotionDetectorSettings;

        [JsonConverter(typeof(StringEnumConverter))]
        [Obsolete("Use StreamsSettings property")]
        public StreamTypes? AnalyzeStreamType;

        public bool? FaceDetectorEnabled;

        [JsonConverter(typeof(StringEnumConverter))]
        public FdModes? FaceDetectorMode;

        public bool? InteractiveSearchEnabled;

        public RestInteractiveSearchSettings InteractiveSearchSettings;

        /// <summary>
        /// Reads true only when the channel's analytics binding equals ServerIds.DefaultVAServerId;
        /// Guid.Empty and any other server id read false.
        /// </summary>
        public bool? IsUseRemoteVideoAnalyticsServer;
    }
}
