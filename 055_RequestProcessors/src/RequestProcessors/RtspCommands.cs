using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Gardalor.ClientServer.Rtsp.Exceptions;
using Logging;
using RequestProcessors;

namespace RequestProcessors
{
    /// <summary>
    /// The text of one RTSP (or tunnelling HTTP) request: its URI, CSeq and headers, as the session handler's
    /// commands read them.
    /// </summary>
    internal abstract class RtspCommandText
    {
        protected RtspCommandText(string text)
        {
            Text = text ?? string.Empty;
            CSeq = CSeqParser.Parse(Text);
            var lines = Text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
            var parts = lines[0].Split(' ');
            if (parts.Length < 2)
                throw new RtspBadRequestException("Can't parse the request line: " + lines[0]);
            StreamUri = parts[1];
        }

        public string Text { get; }

        public int CSeq { get; }

        public string StreamUri { get; protected set; }

        /// <summary>The value of a header (case-insensitive name), or null.</summary>
        public string Header(string name)
        {
            var m = Regex.Match(Text, "^" + Regex.Escape(name) + @"\s*:\s*(.*?)\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : null;
        }

        public string Body => CommandParser.DecodeFromText(CommandParser.TxtNet, Text);
    }

    /// <summary>A 200 OK response with its headers and an optional body.</summary>
    internal class RtspOkResponse : ResponseBase
    {
        private readonly NameValueCollection headers;
        private readonly string contentType;
        private readonly string body;

        public RtspOkResponse(int cSeq, NameValueCollection headers = null, string contentType = null, string body = null) : base(cSeq)
        {
            this.headers = headers ?? new NameValueCollection();
            this.contentType = contentType;
            this.body = body;
        }

        public override string BuildResponse()
        {
            var text = new StringBuilder("RTSP/1.0 200 OK\r\nCSeq: " + cSeq + "\r\n");
            foreach (string name in headers)
                text.Append(name + ": " + headers[name] + "\r\n");
            if (!string.IsNullOrEmpty(body))
                text.Append("Content-Type: " + contentType + "\r\nContent-Length: " + Encoding.UTF8.GetByteCount(body) + "\r\n");
            text.Append("\r\n");
            if (!string.IsNullOrEmpty(body))
                text.Append(body);
            return text.ToString();
        }
    }

    internal class OptionsRequest : RtspCommandText
    {
        private OptionsRequest(string text) : base(text) { }

        public static OptionsRequest CreateRtspOptionsCommand(string text) => new OptionsRequest(text);

        /// <summary>The methods the server answers; PAUSE only for archive streams.</summary>
        public ResponseBase Accept(bool isArchive) => new RtspOkResponse(CSeq, new NameValueCollection
        {
            { "Public", "OPTIONS, DESCRIBE, SETUP, PLAY, " + (isArchive ? "PAUSE, " : "") + "GET_PARAMETER, TEARDOWN" }
        });
    }

    internal class DescribeRequest : RtspCommandText
    {
        private DescribeRequest(string text) : base(text) { }

        public static DescribeRequest CreateRtspDescribeCommand(string text) => new DescribeRequest(text);

        /// <summary>
        /// The session's SDP: one media block per track of the source, the range header's value (npt for live,
        /// the archive's clock ranges), the connection line in the client's address family (IPv4 when its
        /// address reached the dual-mode socket as an IPv4-mapped one).
        /// </summary>
        public ResponseBase Accept(string streamUri, IArchiveQuery session, INamed rangeHeader, bool ipv4Client)
        {
            if (session == null)
                throw new RtspSessionException("The channel gave no frame to describe");
            var sdp = new StringBuilder();
            sdp.Append("v=0\r\n");
            sdp.Append("o=- " + Math.Abs(streamUri.GetHashCode()) + " 1 " + (ipv4Client ? "IN IP4 0.0.0.0" : "IN IP6 ::") + "\r\n");
            sdp.Append("s=Gardalor\r\n");
            sdp.Append("c=" + (ipv4Client ? "IN IP4 0.0.0.0" : "IN IP6 ::") + "\r\n");
            sdp.Append("t=0 0\r\n");
            sdp.Append("a=control:*\r\n");
            var range = rangeHeader?.GetName();
            if (!string.IsNullOrEmpty(range))
                sdp.Append("a=range:" + range + "\r\n");
            foreach (var track in session.Channels())
                sdp.Append(track.BuildSdp());
            return new RtspOkResponse(CSeq, new NameValueCollection { { "Content-Base", streamUri } }, "application/sdp", sdp.ToString());
        }
    }

    internal class SetupRequest : RtspCommandText
    {
        private static readonly Regex Interleaved = new Regex(@"interleaved\s*=\s*(\d+)(?:-(\d+))?", RegexOptions.IgnoreCase);

        private SetupRequest(string text) : base(text)
        {
            // The track is the last part of the URI (".../trackID=0"); the rest names the stream.
            var slash = StreamUri.LastIndexOf('/');
            if (slash < 0 || StreamUri.IndexOf("trackID=", slash, StringComparison.OrdinalIgnoreCase) < 0)
                throw new RtspBadRequestException("Can't parse Setup command: no track in " + StreamUri);
            TrackId = StreamUri.Substring(slash + 1);
            StreamUri = StreamUri.Substring(0, slash);
            // Media go interleaved on the RTSP connection (RTP/AVP/TCP); a UDP transport is refused.
            var m = Interleaved.Match(Header("Transport") ?? string.Empty);
            if (!m.Success)
                throw new RtspBadRequestException("Only interleaved RTP/AVP/TCP transport is supported");
            RtpPort = byte.Parse(m.Groups[1].Value);
            RtcpPort = m.Groups[2].Success ? byte.Parse(m.Groups[2].Value) : (byte)(RtpPort + 1);
        }

        public string TrackId { get; }

        /// <summary>The interleaved channel of the track's RTP packets.</summary>
        public byte RtpPort { get; }

        /// <summary>The interleaved channel of its RTCP packets.</summary>
        public byte RtcpPort { get; }

        public static SetupRequest ParseRtspSetupCommand(string text) => new SetupRequest(text);

        public ResponseBase Accept(int sessionId, byte rtpChannel, byte rtcpChannel) => new RtspOkResponse(CSeq, new NameValueCollection
        {
            { "Transport", "RTP/AVP/TCP;unicast;interleaved=" + rtpChannel + "-" + rtcpChannel },
            { "Session", sessionId.ToString() }
        });
    }

    internal class GetParameterRequest : RtspCommandText
    {
        private GetParameterRequest(string text) : base(text)
        {
            RequestedParameters = Body.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).Where(p => p.Length > 0).ToArray();
        }

        /// <summary>The parameter names of the body, one a line (none for a keep-alive).</summary>
        public string[] RequestedParameters { get; }

        public static GetParameterRequest ParseRtspGetParameterCommand(string text) => new GetParameterRequest(text);

        public ResponseBase Accept(NameValueCollection parameters) => new RtspOkResponse(CSeq, parameters);
    }

    internal class PlayRequest : RtspCommandText
    {
        private PlayRequest(string text) : base(text)
        {
            var session = Header("Session") ?? string.Empty;
            var digits = new string(session.TakeWhile(char.IsDigit).ToArray());
            SessionId = int.TryParse(digits, out var id) ? id : -1;
        }

        /// <summary>The RTP session id SETUP gave (-1 when the request names none).</summary>
        public int SessionId { get; }

        /// <summary>The video archive the range of an archive stream is read from (the handler asks it through the URI).</summary>
        public static PlayRequest CreateRtspPlayCommand(string text, IVideoArchive videoArchive) => new PlayRequest(text);

        /// <summary>200 OK with the session, the range played (from the start time for archive, npt=0- live) and each track's RTP-Info.</summary>
        public PlayInfo Accept(List<PlayInfo.PlayTrackInfo> tracks, DateTime? startTime) => new PlayInfo(CSeq, StreamUri, SessionId, tracks, startTime);
    }

    /// <summary>The PLAY response.</summary>
    internal class PlayInfo : ResponseBase
    {
        private readonly string streamUri;
        private readonly int sessionId;
        private readonly List<PlayTrackInfo> tracks;
        private readonly DateTime? startTime;

        public PlayInfo(int cSeq, string streamUri, int sessionId, List<PlayTrackInfo> tracks, DateTime? startTime) : base(cSeq)
        {
            this.streamUri = streamUri;
            this.sessionId = sessionId;
            this.tracks = tracks;
            this.startTime = startTime;
        }

        /// <summary>A track's first RTP timestamp and sequence number.</summary>
        internal class PlayTrackInfo
        {
            public PlayTrackInfo(MediaTrack track, uint rtpTime, ushort sequenceNumber)
            {
                Track = track;
                RtpTime = rtpTime;
                SequenceNumber = sequenceNumber;
            }

            public MediaTrack Track { get; }
            public uint RtpTime { get; }
            public ushort SequenceNumber { get; }
        }

        public override string BuildResponse()
        {
            var baseUri = streamUri.TrimEnd('/');
            return new RtspOkResponse(cSeq, new NameValueCollection
            {
                { "Session", sessionId.ToString() },
                { "Range", startTime.HasValue ? string.Format("clock={0:yyyyMMddTHHmmss}Z-", startTime.Value) : "npt=0-" },
                { "RTP-Info", string.Join(",", tracks.Select(t => "url=" + baseUri + "/" + t.Track.TrackName + ";seq=" + t.SequenceNumber + ";rtptime=" + t.RtpTime)) }
            }).BuildResponse();
        }
    }

    internal class PauseRequest : RtspCommandText
    {
        private PauseRequest(string text) : base(text) { }

        public static PauseRequest CreateRtspPauseCommand(string text) => new PauseRequest(text);

        public Gardalor.PauseResult Accept() => new Gardalor.PauseResult(CSeq);
    }

    /// <summary>The name of a method the server does not answer, and the 501 response to it.</summary>
    internal class UnsupportedResponseFactory : ResponseBase
    {
        private readonly string method;

        private UnsupportedResponseFactory(int cSeq, string method) : base(cSeq)
        {
            this.method = method;
        }

        public static UnsupportedResponseFactory GetUnsupportedCommandName(string text)
        {
            var end = (text ?? string.Empty).IndexOfAny(new[] { ' ', '\r', '\n' });
            return new UnsupportedResponseFactory(CSeqParser.Parse(text), end < 0 ? text : text.Substring(0, end));
        }

        public ResponseBase CreateUnsupportedTransportResponse() => this;

        public override string BuildResponse() =>
            "RTSP/1.0 501 Not Implemented\r\nCSeq: " + cSeq + "\r\nPublic: OPTIONS, DESCRIBE, SETUP, PLAY, PAUSE, GET_PARAMETER, TEARDOWN\r\n\r\n";
    }

    /// <summary>The GET half of an RTSP-over-HTTP tunnel: the reply keeps the connection open for the server's messages.</summary>
    internal class HttpWrapper
    {
        private HttpWrapper(string sessionCookie)
        {
            WebSocketKey = sessionCookie;
        }

        /// <summary>The tunnel's x-sessioncookie, pairing the GET with its POST.</summary>
        public string WebSocketKey { get; }

        public static HttpWrapper TryParse(string text)
        {
            var cookie = HttpHeader(text, "x-sessioncookie");
            return string.IsNullOrEmpty(cookie) ? null : new HttpWrapper(cookie);
        }

        public ResponseBase HttpOkResponse() => new HttpTunnelResponse();

        internal static string HttpHeader(string text, string name)
        {
            var m = Regex.Match(text ?? string.Empty, "^" + Regex.Escape(name) + @"\s*:\s*(.*?)\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : null;
        }

        private class HttpTunnelResponse : ResponseBase
        {
            public HttpTunnelResponse() : base(0) { }

            public override string BuildResponse() =>
                "HTTP/1.0 200 OK\r\nServer: Gardalor\r\nConnection: close\r\nCache-Control: no-store\r\nPragma: no-cache\r\nContent-Type: application/x-rtsp-tunnelled\r\n\r\n";
        }
    }

    /// <summary>The POST half of the tunnel: its body (Base64 RTSP requests) follows the headers.</summary>
    internal class HttpPostWrapper
    {
        private HttpPostWrapper(string sessionCookie, string body)
        {
            WebSocketKey = sessionCookie;
            BodyContent = body;
        }

        public string WebSocketKey { get; }

        public string BodyContent { get; }

        public static HttpPostWrapper TryParse(string text)
        {
            var cookie = HttpWrapper.HttpHeader(text, "x-sessioncookie");
            if (string.IsNullOrEmpty(cookie))
                return null;
            var start = text.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            return new HttpPostWrapper(cookie, start < 0 ? string.Empty : text.Substring(start + 4).Trim());
        }
    }
}

namespace Gardalor
{
    /// <summary>The PAUSE response.</summary>
    internal class PauseResult : ResponseBase
    {
        public PauseResult(int cSeq) : base(cSeq) { }

        public override string BuildResponse() => "RTSP/1.0 200 OK\r\nCSeq: " + cSeq + "\r\n\r\n";
    }
}
