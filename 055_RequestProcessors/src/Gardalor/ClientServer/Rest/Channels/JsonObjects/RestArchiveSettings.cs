/*
 * Carries a channel's archive settings as JSON, filled by ArchiveSettingsMapper; every field is
 * nullable, and the enum fields are written by name through StringEnumConverter.
 */
namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    using System;

    using Gardalor.Config;

    using Logging;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Converters;

    [Serializable, ClientData]
    public class RestArchiveSettings
    {
        /// <summary>
        /// This is the inverse of the channel's ArchiveEnabled flag, so a channel that records
        /// reports false here.
        /// </summary>
        public bool? ArchivingDisabled;

        [JsonConverter(typeof(StringEnumConverter))]
        public ChannelArchiveModes? ArchivingMode;

        [Obsolete("Use StreamsSettings property"), JsonConverter(typeof(StringEnumConverter))]
        public StreamTypes? ArchivingVideoStreamType;

        public double? ArchivingMinDeepnessInDays;

        public double? ArchivingMaxDeepnessInDays;

        /// <summary>
        /// This is the inverse of IsSoundRecOn in the same way.
        /// </summary>
        public bool? ArchivingSoundDisabled;

        public int? PreMotionDetectionRecSecs;

        public int? PostMotionDetectionRecSecs;

        public bool? LimitRecordFpsAndOnlyIndepFramesEnabled;

        public int? LimitedRecordFps;

        public bool? DeviceArchiveEnabled;

        public bool? DeviceArchiveAutoSynchronizationEnabled;
    }
}
