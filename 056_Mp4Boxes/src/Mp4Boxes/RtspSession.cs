using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Basic.Protocols.RtspRtp.Rtp;
using Basic.Protocols.RtspRtp.Rtsp;
using Gardalor.Config;

namespace Mp4Boxes
{
    /// <summary>
    /// The state of one RTSP session: the request counter, the session id, authentication, and what
    /// the camera's SDP and SETUP answers told about its media (tracks, control URLs, payload types,
    /// interleaved channels, codec settings). Codec-specific subclasses check the video track's
    /// rtpmap and read its fmtp line.
    /// </summary>
    public class RtspSession
    {
        private readonly Regex videoSectionRegex;
        private readonly Regex audioSectionRegex;
        private static readonly Regex MetadataSectionRegex = new Regex("m\\s?=\\s?application", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        private static readonly Regex TransportChannelsRegex = new Regex("interleaved\\s*=\\s*(?<rtp>\\d+)(-(?<rtcp>\\d+))?", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        private static readonly Regex ControlRegex = new Regex("a\\s?=\\s?control\\s?:\\s?(?<url>[^\\r\\n]+)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        private static readonly Regex ContentBaseRegex = new Regex("Content-Base\\s*:\\s*(?<url>[^\\r\\n]+)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        private static readonly Regex SessionRegex = new Regex("\\r?\\nSession\\s*:\\s*(?<id>[^;\\r\\n]+)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        private static readonly Regex BandwidthRegex = new Regex("b\\s?=\\s?AS\\s?:\\s?(?<kbps>\\d+)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        private static readonly Regex TimeoutRegex = new Regex("\\r?\\nSession\\s*:[^\\r\\n]*;\\s*timeout\\s*=\\s*(?<seconds>\\d+)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        private static readonly Regex MediaLineRegex = new Regex("m\\s?=\\s?\\w+\\s+\\d+\\s+[\\w/]+\\s+(?<pt>\\d+)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>Finds the codec name and clock rate of an rtpmap line.</summary>
        protected readonly Regex RtpmapRegex = new Regex("a\\s?=\\s?rtpmap\\s?:\\s?(?<pt>\\d+)\\s+(?<codecName>[^/\\s]+)(/(?<clockRate>\\d+))?(/(?<channels>\\d+))?", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        private CodecSettings codecSettings;

        public RtspSession(string videoSectionPattern, string audioSectionPattern)
        {
            videoSectionRegex = new Regex(videoSectionPattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            audioSectionRegex = new Regex(audioSectionPattern, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            _codecNameRegex = RtpmapRegex;
            CodecRegex = RtpmapRegex;
            UserAgent = "Gardalor";
            CSeq = 1;
            VideoControlUrl = AudioControlUrl = MetadataControlUrl = AudioOutputControlUrl = string.Empty;
            VideoTrackId = "trackID=1";
            AudioTrackId = "trackID=2";
            MetadataTrackId = "trackID=3";
            ContentBase = string.Empty;
            VideoPayloadType = AudioPayloadType = MetadataPayloadType = AudioOutputPayloadType = -1;
        }

        /// <summary>The same rtpmap pattern under the names the codec subclasses use.</summary>
        protected readonly Regex _codecNameRegex;

        protected readonly Regex CodecRegex;

        /// <summary>The video track's RTP payload type (33 is MPEG-2 TS).</summary>
        protected int _videoParserType = -1;

        /// <summary>Parameter sets of the fmtp line are split into their parts.</summary>
        protected bool _advancedRtpParsing = true;

        /// <summary>Raised when the camera ends the session; the connection that owns the session may clear it.</summary>
        public EventHandler Disconnected;

        public void RaiseDisconnected()
        {
            Disconnected?.Invoke(this, EventArgs.Empty);
        }

        #region Connection values

        public string Host { get; set; }

        public int Port { get; set; }

        public string Path { get; set; }

        public string Login { get; set; }

        public string Password { get; set; }

        public string Url { get; set; }

        public string RtspUrl
        {
            get { return Url; }
            set { Url = value; }
        }

        public string UserAgent { get; set; }

        public bool IsInitialized { get; set; }

        public bool IsSessionTimeoutEnabled { get; set; }

        public bool AutoReconnect { get; set; }

        public bool UseTcpInterleaved { get; set; }

        public bool UseMulticast { get; set; }

        public bool UseHttpTunnel { get; set; }

        public bool UsePerRequestPost { get; set; }

        public bool AllowRetry { get; set; }

        public bool SupportsGetParameter { get; set; }

        public RequestFlags Flags { get; set; }

        /// <summary>The media asked for.</summary>
        public NetworkStreamType TransportType { get; set; }

        /// <summary>The media the camera offers of those asked for (set by the DESCRIBE answer).</summary>
        public NetworkStreamType StreamType { get; set; }

        public int CSeq { get; set; }

        public int RequestCseq
        {
            get { return CSeq; }
            set { CSeq = value; }
        }

        public string SessionId { get; set; }

        public string Session
        {
            get { return SessionId; }
            set { SessionId = value; }
        }

        public string SessionCookie { get; set; }

        public DigestAuthenticator2 DigestAuthenticator { get; set; }

        public DigestAuthenticator2 DigestAuth
        {
            get { return DigestAuthenticator; }
            set { DigestAuthenticator = value; }
        }

        public int InterleavedChannel { get; set; }

        public RtspConnectionSettings ConnectionSettings { get; private set; }

        /// <summary>The session timeout the camera gave in its SETUP answer, in seconds (60 when it gave none).</summary>
        public int SessionTimeout { get; set; } = 60;

        /// <summary>The bandwidth the SDP gave (b=AS), in kbit/s; 0 when it gave none.</summary>
        public int Bitrate { get; set; }

        public bool UseSecureTransport { get; set; }

        public bool UseKeepAlive { get; set; } = true;

        public bool KeepAliveDisabled => !UseKeepAlive;

        public bool DisableRtcp { get; set; }

        public bool RtcpReportsDisabled => DisableRtcp;

        public bool ReportsEnabled => !DisableRtcp;

        public bool SendReports => !DisableRtcp;

        /// <summary>RTCP sent through an HTTP tunnel is base64 text.</summary>
        public bool EncodeRtcpBase64 => UseHttpTunnel;

        /// <summary>The RTP clock rate of each payload type the SDP named.</summary>
        public System.Collections.Generic.Dictionary<int, int> ClockRates { get; } = new System.Collections.Generic.Dictionary<int, int>();

        public string RequestUri => Url;

        public string RequestPath => Path;

        public string ServerHost => Host;

        public int ServerPort => Port;

        public string UserName => Login;

        public void ApplySettings(RtspConnectionSettings settings)
        {
            ConnectionSettings = settings;
            StreamType = settings.TransportType;
        }

        #endregion

        #region Media values

        public string ContentBase { get; set; }

        public string VideoControlUrl { get; set; }

        public string AudioControlUrl { get; set; }

        public string AudioOutputControlUrl { get; set; }

        public string MetadataControlUrl { get; set; }

        public string VideoControl => VideoControlUrl;

        public string AudioControl => AudioControlUrl;

        public string MetadataControl => MetadataControlUrl;

        public string VideoTrackId { get; set; }

        public string AudioTrackId { get; set; }

        public string MetadataTrackId { get; set; }

        public string VideoTrack => VideoTrackId;

        public string AudioTrack => AudioTrackId;

        public string MetadataTrack => MetadataTrackId;

        public int VideoPayloadType { get; set; }

        public int AudioPayloadType { get; set; }

        public int MetadataPayloadType { get; set; }

        public int AudioOutputPayloadType { get; set; }

        /// <summary>The RTP clock rates of the tracks.</summary>
        public int VideoMediaInfo { get; set; }

        public int AudioMediaInfo { get; set; }

        public int MetadataMediaInfo { get; set; }

        public string VideoRtpChannel { get; set; }

        public string VideoRtcpChannel { get; set; }

        public string AudioRtpChannel { get; set; }

        public string AudioRtcpChannel { get; set; }

        public string AudioOutputRtpChannel { get; set; }

        public string AudioOutputRtcpChannel { get; set; }

        public string MetadataRtpChannel { get; set; }

        public string MetadataRtcpChannel { get; set; }

        /// <summary>Whether the SDP carried a video track this session handles.</summary>
        public bool IsVideoSelected { get; private set; }

        public AudioCodecSettings AudioFormat { get; set; }

        #endregion

        #region Codec

        public virtual CodecSettings Settings
        {
            get { return codecSettings; }
        }

        public CodecSettings GetCodecSettings()
        {
            return codecSettings;
        }

        public void SetCodecSettings(CodecSettings value)
        {
            codecSettings = value;
        }

        public CodecSettings GetTransformer()
        {
            return codecSettings;
        }

        public void SetTransformer(CodecSettings value)
        {
            codecSettings = value;
        }

        public CodecSettings GetVideoFormat()
        {
            return Settings;
        }

        public bool gLkP8dF0OuK;

        public bool oWuP8WEsnS7;

        public bool pdjP8l4N5fe;

        /// <summary>Checks the video track's rtpmap names a codec this session handles.</summary>
        protected virtual bool ValidateRtpmap(string trackInfo)
        {
            return ValidateCodec(trackInfo);
        }

        protected virtual bool ValidateCodec(string trackInfo)
        {
            return true;
        }

        /// <summary>Reads the video track's format parameters (fmtp).</summary>
        public virtual bool ParseFormatParameters(string trackInfo)
        {
            return ParseFormatConfig(trackInfo);
        }

        public virtual bool ParseFormatConfig(string trackInfo)
        {
            return true;
        }

        #endregion

        #region Answers

        /// <summary>
        /// Reads the SDP of a DESCRIBE answer: the content base, and for the video, audio and
        /// metadata sections their control URL, payload type and clock rate. The video section must
        /// pass the codec check. StreamType becomes the media asked for that the camera offers.
        /// </summary>
        public bool ParseDescribeResponse(string response, bool strict)
        {
            Match contentBase = ContentBaseRegex.Match(response);
            if (contentBase.Success)
            {
                ContentBase = contentBase.Groups["url"].Value.Trim();
            }
            else if (string.IsNullOrEmpty(ContentBase))
            {
                ContentBase = Url;
            }

            Match bandwidth = BandwidthRegex.Match(response);
            if (bandwidth.Success)
            {
                Bitrate = int.Parse(bandwidth.Groups["kbps"].Value, CultureInfo.InvariantCulture);
            }

            string video = GetSection(response, videoSectionRegex);
            string audio = GetSection(response, audioSectionRegex);
            string metadata = GetSection(response, MetadataSectionRegex);

            IsVideoSelected = false;
            if (video != null)
            {
                ReadTrack(video, out string control, out int payloadType, out int clockRate);
                VideoControlUrl = control;
                VideoPayloadType = payloadType;
                VideoMediaInfo = clockRate;
                _videoParserType = payloadType;
                if (ValidateRtpmap(video))
                {
                    IsVideoSelected = true;
                    if (!ParseFormatParameters(video))
                    {
                        return false;
                    }
                }
            }

            if (audio != null)
            {
                ReadTrack(audio, out string control, out int payloadType, out int clockRate);
                AudioControlUrl = control;
                AudioPayloadType = payloadType;
                AudioMediaInfo = clockRate;
                AudioFormat = DetectAudioFormat(audio, clockRate);
            }

            if (metadata != null)
            {
                ReadTrack(metadata, out string control, out int payloadType, out int clockRate);
                MetadataControlUrl = control;
                MetadataPayloadType = payloadType;
                MetadataMediaInfo = clockRate;
            }

            bool wantVideo = TransportType == NetworkStreamType.VideoOnly || TransportType == NetworkStreamType.VideoAndAudio || TransportType == NetworkStreamType.VideoAndMetadata || TransportType == NetworkStreamType.VideoAndAudioAndMetadata;
            bool wantAudio = TransportType == NetworkStreamType.AudioOnly || TransportType == NetworkStreamType.VideoAndAudio || TransportType == NetworkStreamType.VideoAndAudioAndMetadata;
            bool wantMetadata = TransportType == NetworkStreamType.MetadataOnly || TransportType == NetworkStreamType.VideoAndMetadata || TransportType == NetworkStreamType.VideoAndAudioAndMetadata;
            if (TransportType == NetworkStreamType.AudioOutput)
            {
                StreamType = NetworkStreamType.AudioOutput;
                return true;
            }

            bool hasVideo = wantVideo && IsVideoSelected;
            bool hasAudio = wantAudio && audio != null && AudioFormat != null;
            bool hasMetadata = wantMetadata && metadata != null;
            StreamType = ToStreamType(hasVideo, hasAudio, hasMetadata);
            return StreamType != NetworkStreamType.None;
        }

        public bool ParseSetupVideoResponse(string response, bool strict)
        {
            if (!ReadSetup(response, out string rtp, out string rtcp))
            {
                return false;
            }

            VideoRtpChannel = rtp;
            VideoRtcpChannel = rtcp;
            IsInitialized = true;
            return true;
        }

        public bool ParseSetupAudioResponse(string response, bool strict)
        {
            if (!ReadSetup(response, out string rtp, out string rtcp))
            {
                return false;
            }

            AudioRtpChannel = rtp;
            AudioRtcpChannel = rtcp;
            return true;
        }

        public bool ParseSetupAudioOutputResponse(string response, bool strict)
        {
            if (!ReadSetup(response, out string rtp, out string rtcp))
            {
                return false;
            }

            AudioOutputRtpChannel = rtp;
            AudioOutputRtcpChannel = rtcp;
            return true;
        }

        public bool ParseSetupMetadataResponse(string response)
        {
            if (!ReadSetup(response, out string rtp, out string rtcp))
            {
                return false;
            }

            MetadataRtpChannel = rtp;
            MetadataRtcpChannel = rtcp;
            return true;
        }

        private bool ReadSetup(string response, out string rtp, out string rtcp)
        {
            rtp = rtcp = null;
            Match session = SessionRegex.Match(response);
            if (session.Success)
            {
                SessionId = session.Groups["id"].Value.Trim();
            }

            if (string.IsNullOrEmpty(SessionId))
            {
                return false;
            }

            Match timeout = TimeoutRegex.Match(response);
            if (timeout.Success)
            {
                SessionTimeout = int.Parse(timeout.Groups["seconds"].Value, CultureInfo.InvariantCulture);
            }

            Match channels = TransportChannelsRegex.Match(response);
            if (channels.Success)
            {
                rtp = channels.Groups["rtp"].Value;
                rtcp = channels.Groups["rtcp"].Success ? channels.Groups["rtcp"].Value : (int.Parse(rtp, CultureInfo.InvariantCulture) + 1).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                rtp = "0";
                rtcp = "1";
            }

            return true;
        }

        private void ReadTrack(string section, out string control, out int payloadType, out int clockRate)
        {
            Match controlMatch = ControlRegex.Match(section);
            control = controlMatch.Success ? controlMatch.Groups["url"].Value.Trim() : string.Empty;
            if (control == "*")
            {
                control = string.Empty;
            }
            else if (control.Length > 0 && !control.StartsWith("rtsp://", StringComparison.OrdinalIgnoreCase))
            {
                string baseUrl = string.IsNullOrEmpty(ContentBase) ? Url : ContentBase;
                control = baseUrl.TrimEnd('/') + "/" + control.TrimStart('/');
            }

            Match media = MediaLineRegex.Match(section);
            payloadType = media.Success ? int.Parse(media.Groups["pt"].Value, CultureInfo.InvariantCulture) : -1;
            Match rtpmap = RtpmapRegex.Match(section);
            clockRate = rtpmap.Success && rtpmap.Groups["clockRate"].Success ? int.Parse(rtpmap.Groups["clockRate"].Value, CultureInfo.InvariantCulture) : 90000;
            if (rtpmap.Success && payloadType < 0)
            {
                payloadType = int.Parse(rtpmap.Groups["pt"].Value, CultureInfo.InvariantCulture);
            }

            if (payloadType >= 0)
            {
                ClockRates[payloadType] = clockRate;
            }
        }

        private AudioCodecSettings DetectAudioFormat(string section, int clockRate)
        {
            Match rtpmap = RtpmapRegex.Match(section);
            string codec = rtpmap.Success ? rtpmap.Groups["codecName"].Value.ToUpperInvariant() : string.Empty;
            int channels = rtpmap.Success && rtpmap.Groups["channels"].Success ? int.Parse(rtpmap.Groups["channels"].Value, CultureInfo.InvariantCulture) : 1;
            if (codec.Length == 0)
            {
                int pt = AudioPayloadType;
                codec = pt == 0 ? "PCMU" : pt == 8 ? "PCMA" : string.Empty;
            }

            switch (codec)
            {
                case "PCMU":
                    return new G711uCodec(clockRate, channels);
                case "PCMA":
                    return new G711ACodec(clockRate, channels);
                case "MPEG4-GENERIC":
                    return new AacAudioFormat(Gardalor.Frames.Sound.AACProfile.LC, clockRate, channels, 0, 1024);
                default:
                    return null;
            }
        }

        private static string GetSection(string sdp, Regex start)
        {
            Match match = start.Match(sdp);
            if (!match.Success)
            {
                return null;
            }

            int next = sdp.IndexOf("\nm=", match.Index + match.Length, StringComparison.Ordinal);
            return next < 0 ? sdp.Substring(match.Index) : sdp.Substring(match.Index, next - match.Index);
        }

        private static NetworkStreamType ToStreamType(bool video, bool audio, bool metadata)
        {
            if (video && audio && metadata)
            {
                return NetworkStreamType.VideoAndAudioAndMetadata;
            }

            if (video && audio)
            {
                return NetworkStreamType.VideoAndAudio;
            }

            if (video && metadata)
            {
                return NetworkStreamType.VideoAndMetadata;
            }

            if (video)
            {
                return NetworkStreamType.VideoOnly;
            }

            if (audio)
            {
                return NetworkStreamType.AudioOnly;
            }

            return metadata ? NetworkStreamType.MetadataOnly : NetworkStreamType.None;
        }

        #endregion
    }
}
