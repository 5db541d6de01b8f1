/*
 * Picks a codec-specific SDP parser for a video track from the codec name in its rtpmap line, then
 * delegates to that parser. ParseFormatParameters maps the name to a format, creates the matching
 * parser and passes it the track text. Settings reads from that parser, so it only works after a
 * successful selection.
 */
using System.Text.RegularExpressions;
using Gardalor.Config;

namespace Mp4Boxes
{
    public class VideoCodecSelector : RtspSession
    {
        private RtspSession codecParser;

        public override CodecSettings Settings
        {
            get
            {
                // codecParser stays null until ParseFormatParameters has picked a format.
                return codecParser.Settings;
            }
        }

        protected override bool ValidateRtpmap(string trackInfo)
        {
            return DetectFormat(trackInfo) != VideoStreamFormats.NotSelected;
        }

        public override bool ParseFormatParameters(string trackInfo)
        {
            // Each call replaces the parser; an unsupported format returns false and keeps the
            // previous parser.
            switch (DetectFormat(trackInfo))
            {
                case VideoStreamFormats.H264:
                    codecParser = new H264SdpMediaParser(false);
                    break;
                case VideoStreamFormats.Hevc:
                    codecParser = new H265SdpMediaParser();
                    break;
                case VideoStreamFormats.MJPEG:
                    codecParser = new MjpegTrackDescriptor();
                    break;
                case VideoStreamFormats.MPEG4_Part2:
                    codecParser = new Mpeg4TrackDescriptor();
                    break;
                default:
                    LogHelper.LogWarning("Can't initialize video codec - unsupported video format. Track info: " + trackInfo);
                    return false;
            }

            return codecParser.ParseFormatParameters(trackInfo);
        }

        private VideoStreamFormats DetectFormat(string trackInfo)
        {
            // RtpmapRegex comes from the base class and must define a codecName group. Example:
            // MP4V or mpeg4 maps to MPEG4_Part2, H265 to Hevc and jpeg to MJPEG; any other name is
            // logged and gives NotSelected.
            Match match = RtpmapRegex.Match(trackInfo);
            if (!match.Groups["codecName"].Success)
            {
                LogHelper.LogDebug("Video codec information was not found in device response");
                return VideoStreamFormats.NotSelected;
            }

            string codecName = match.Groups["codecName"].Value;
            if (ChunkSizeParser.EqualsIgnoreCase(codecName, "H264"))
            {
                return VideoStreamFormats.H264;
            }

            if (ChunkSizeParser.EqualsIgnoreCase(codecName, "H265"))
            {
                return VideoStreamFormats.Hevc;
            }

            if (ChunkSizeParser.EqualsIgnoreCase(codecName, "jpeg"))
            {
                return VideoStreamFormats.MJPEG;
            }

            if (ChunkSizeParser.EqualsIgnoreCase(codecName, "MP4V") || ChunkSizeParser.EqualsIgnoreCase(codecName, "mpeg4"))
            {
                return VideoStreamFormats.MPEG4_Part2;
            }

            LogHelper.LogDebug("Unsupported video codec cannot be initialized. Codec name - " + codecName);
            return VideoStreamFormats.NotSelected;
        }

        /// <summary>
        /// Passes the base two patterns that match an m=video and an m=audio line, allowing one
        /// optional whitespace character on each side of the equals sign.
        /// </summary>
        public VideoCodecSelector() : base("m\\s?=\\s?video", "m\\s?=\\s?audio")
        {
        }
    }
}
