/*
 * Builds the PLAY request sent through the RTSP-over-HTTP tunnel. The start time, stop time and
 * scale are fixed at construction. The Range header uses a clock range over these times. The
 * finished request is Base64-encoded before it is returned. Ratio parses the scale string the same
 * way as in the TCP variant.
 */
using System;
using System.Globalization;

namespace Mp4Boxes
{
    public class RtspPlayRequest : RtspHttpTunnel, IMetricSource
    {
        private readonly DateTime _startTime;
        private readonly DateTime _stopTime;
        private readonly string _scale;

        /// <summary>
        /// Parsed with the invariant culture, so "1.000" gives 1.0.
        /// </summary>
        public double Ratio => double.Parse(_scale, CultureInfo.InvariantCulture);

        public RtspPlayRequest(RtspConnectionSettings connectionParameters, DateTime startTime, DateTime stopTime, string scale = "1.000", string userAgent = null)
            : base(connectionParameters)
        {
            _startTime = startTime;
            _stopTime = stopTime;
            _scale = scale;
            if (userAgent != null) CurrentSession.UserAgent = userAgent;
        }

        protected override string BuildPlayRequest()
        {
            var request = $"PLAY rtsp://{Host}{CurrentSession.Url} RTSP/1.0" +
                             $"\r\nCSeq:{CurrentSession.RequestCseq++}" +
                             $"\r\nUser-Agent:{CurrentSession.UserAgent}" +
                        $"\r\nRange: clock={_startTime:yyyyMMddTHHmmss.ffffZ}-{_stopTime:yyyyMMddTHHmmss.ffffZ}" +
                             $"\r\nSession:{CurrentSession.Session}" +
                             $"\r\nScale:{_scale}\r\n";
            if (AuthenticationMode != Basic.Protocols.RtspRtp.Rtsp.AuthenticationType.None)
            {
                string toAdd = "";
                // The header value depends on the authentication mode: Basic credentials, Digest
                // without qop, or Digest with qop.
                if (AuthenticationMode == Basic.Protocols.RtspRtp.Rtsp.AuthenticationType.Basic)
                    toAdd = "Basic " + AuthHeaderBuilder.BuildBasic(Username, Password);
                else if (AuthenticationMode == Basic.Protocols.RtspRtp.Rtsp.AuthenticationType.DigestNoneQop)
                    toAdd = "Digest " + AuthHeaderBuilder.BuildDigest(Username, Password, CurrentSession.DigestAuth.Realm, CurrentSession.DigestAuth.Nonce, "PLAY", CurrentSession.DigestAuth.UserName, "");
                else if (AuthenticationMode == Basic.Protocols.RtspRtp.Rtsp.AuthenticationType.DigestAuthQop)
                    toAdd = "Digest " + AuthHeaderBuilder.BuildDigestWithQop(Username, Password, CurrentSession.DigestAuth.Realm, CurrentSession.DigestAuth.Nonce, ++CurrentSession.DigestAuth.NonceCount, CurrentSession.DigestAuth.CNonce, CurrentSession.DigestAuth.Qop, "PLAY", CurrentSession.DigestAuth.UserName, "");
                request += $"Authorization: {toAdd}\r\n";
            }
            request += "\r\n";
            // The whole request, including the final blank line, is encoded because it travels
            // inside the HTTP tunnel.
            return Base64Helper.Encode(request);
        }
    }
}
