/*
 * Builds the text of RTSP replies, plus one HTTP reply for RTSP-over-HTTP tunnelling. Each class
 * keeps the values it gets in its constructor, and BuildResponse formats them into a status line
 * and header lines that each end in CRLF, then an empty line, then a body where there is one.
 * Classes derived from ResponseBase use the cSeq field of that base to echo the request's sequence
 * number. The tunnel reply derives from TunnelResponseBase instead and carries no CSeq.
 */
using System;
using System.Collections.Specialized;
using System.Text;

namespace RequestProcessors
{
    /// <summary>
    /// The Public header always lists six methods, and PAUSE is added at the end only when the flag
    /// passed to the constructor is true.
    /// </summary>
    internal class OptionsResponse : ResponseBase
    {
        private readonly bool isPauseAvailable;

        public OptionsResponse(int aCSeq, bool isPauseAvailable) : base(aCSeq)
        {
            this.isPauseAvailable = isPauseAvailable;
        }

        public override string BuildResponse()
        {
            var options = "OPTIONS, DESCRIBE, SETUP, PLAY, TEARDOWN, GET_PARAMETER";
            if (isPauseAvailable) options += ", PAUSE";
            // Argument {1} is CRLF, so the last "{1}" is the empty line that closes the headers,
            // and this reply has no body.
            return string.Format("RTSP/1.0 200 OK{1}" +
                                  "CSeq: {0}{1}" +
                                  "Public: {2}{1}" +
                                  "{1}",
                                  cSeq, "\r\n", options);
        }
    }

    internal class ParametersResponse : ResponseBase
    {
        private readonly NameValueCollection parameterValues;

        public ParametersResponse(int aCSeq, NameValueCollection aParameterValues) : base(aCSeq)
        {
            parameterValues = aParameterValues;
        }

        public override string BuildResponse()
        {
            string parameters = string.Empty;
            // Each key becomes one "name: value" line. For example, a single key position with
            // value 12 gives "position: 12\r\n". An empty collection gives an empty body with
            // Content-Length 0.
            foreach (var key in parameterValues.AllKeys)
            {
                parameters = parameters + key + ": " + parameterValues[key] + "\r\n";
            }

            // Content-Length is the Length of the body string, so it counts characters.
            return String.Format("RTSP/1.0 200 OK{0}" +
                                  "CSeq: {1}{0}" +
                                  "Content-Type: {2}{0}" +
                                  "Content-Length: {3}{0}" +
                                  "{0}" +
                                  "{4}",
                                  "\r\n", cSeq,
                                  "text/parameters",
                                  parameters.Length,
                                  parameters);
        }
    }

    internal class SdpResponse : ResponseBase
    {
        private readonly string contentBase;
        private readonly IArchiveQuery session;
        private readonly INamed rangeHeader;
        private readonly long sessionId;
        private readonly bool isIp4;

        public SdpResponse(string aContentBase, int aCSeq, IArchiveQuery aSession, INamed aRangeHeader, long aSessionId, bool aIp4 = true) : base(aCSeq)
        {
            contentBase = aContentBase;
            session = aSession;
            rangeHeader = aRangeHeader;
            sessionId = aSessionId;
            isIp4 = aIp4;
        }

        public override string BuildResponse()
        {
            // The o= line uses the same session id for both the origin session id and its version.
            var id = sessionId;
            var version = sessionId;
            var networkType = isIp4 ? "IP4 0.0.0.0" : "IP6 ::";
            var range = rangeHeader.GetName();
            var sdp = new StringBuilder("v=0\r\n" +
                                        string.Format("o=- {0} {1} IN {2}{3}", id, version, networkType, "\r\n") +
                                        "s=Macroscop\r\n" +
                                        "c=IN " + networkType + "\r\n" +
                                        "t=0 0\r\n" +
                                        "a=range:" + range + "\r\n");
            // The session-level lines come first, followed by each track's own SDP text in the
            // order that Channels returns the tracks.
            foreach (var track in session.Channels())
            {
                sdp.Append(track.BuildSdp());
            }
            var media = sdp.ToString();
            // The SDP text is sent as the body, and its string length is written as
            // Content-Length.
            return String.Format("RTSP/1.0 200 OK{0}" +
                                 "CSeq: {1}{0}" +
                                 "Content-Base: {2}{0}" +
                                 "Content-Type: {3}{0}" +
                                 "Content-Length: {4}{0}" +
                                 "{0}" +
                                 "{5}",
                                 "\r\n", cSeq,
                                 contentBase, "application/sdp",
                                 media.Length, media);
        }
    }

    internal class HttpTunnelResponse : TunnelResponseBase
    {
        public override string BuildResponse()
        {
            return string.Format("HTTP/1.0 200 OK{0}" +
                                 "Content-Type: {1}{0}" +
                                 "{0}",
                                 "\r\n", "application/x-rtsp-tunnelled");
        }
    }

    /// <summary>
    /// This is the base for replies that have no CSeq, such as the HTTP tunnel reply.
    /// </summary>
    internal abstract class TunnelResponseBase
    {
        public abstract string BuildResponse();
    }

    internal class NotImplementedResponse : ResponseBase
    {
        public NotImplementedResponse(int aCSeq) : base(aCSeq)
        {
        }

        public override string BuildResponse()
        {
            // The 501 reply has only a status line and a CSeq line, followed by the empty line
            // that ends the headers.
            return "RTSP/1.0 501 Not Implemented\r\n" + String.Format("CSeq: {0}{1}{2}",
                      cSeq, "\r\n", "\r\n");
        }
    }
}
