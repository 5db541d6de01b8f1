/*
 * Carries a channel's camera connection settings as JSON, produced by
 * ConnectionSettingsMapper.CreateConnectionSettings inside ChannelDescriptionBuilder. Enum fields
 * are written by name through StringEnumConverter. Per-stream format, extra parameters and
 * rotation are held in StreamsSettings, one RestStreamSettings per stream, and the obsolete Main
 * and Alt fields here carry the same kinds of values for the main and alternative streams.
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
    public class RestConnectionSettings
    {
        /// <summary>
        /// This field is not nullable, so it is always written, and it holds Guid.Empty when
        /// nothing is assigned.
        /// </summary>
        public Guid ModelId;

        public string Hostname;

        public string Login;

        public string Password;

        /// <summary>
        /// Holds up to four stream blocks: the main stream plus three alternative streams.
        /// </summary>
        public RestStreamsSettings StreamsSettings;

        [JsonConverter(typeof(StringEnumConverter))]
        [Obsolete("Use StreamsSettings property")]
        public VideoStreamFormats? MainVideoStreamFormat;

        [Obsolete("Use StreamsSettings property")]
        public bool? AltVideoStreamEnabled;

        [JsonConverter(typeof(StringEnumConverter))]
        [Obsolete("Use StreamsSettings property")]
        public VideoStreamFormats? AltVideoStreamFormat;

        public bool? SoundReceivingEnabled;

        public bool? PtzEnabled;

        public bool? Ipv6Enabled;

        public bool? MultiChannelServerEnabled;

        public int? MultiChannelServerChannelNum;

        public bool? IoProcessingEnabled;

        public bool? SoundTransmittingEnabled;

        /// <summary>
        /// Each entry holds a default port value, the port value in use, and whether that port is
        /// defined externally.
        /// </summary>
        public List<RestExternalNetworkPortInfo> ExternalNetworkPorts;

        public int? SoundVolume;

        [Obsolete("Use StreamsSettings property")]
        public string MainVideoAdditionalParams;

        [Obsolete("Use StreamsSettings property")]
        public string AltVideoAdditionalParams;

        [Obsolete("Use StreamsSettings property"), JsonConverter(typeof(StringEnumConverter))]
        public RotationModes? MainStreamRotationMode;

        [Obsolete("Use StreamsSettings property"), JsonConverter(typeof(StringEnumConverter))]
        public RotationModes? AltStreamRotationMode;

        public bool? DirectNetworkConnectionToCameraEnabled;

        public bool? GpuClientVideoDecodingEnabled;

        public bool? AlternativeVideoDecoderEnabled;

        public bool? IsSecureConnectionEnabled;
    }
}
