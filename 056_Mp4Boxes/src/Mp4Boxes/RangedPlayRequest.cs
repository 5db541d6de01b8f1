/*
 * Builds the RTSP PLAY request for the TCP transport, carrying a Range and a Scale header. The
 * range text comes from an IRangeHeader, which defaults to a clock range over the given start and
 * stop times. Ratio exposes the scale as a number.
 */
using System;
using System.Globalization;

namespace Mp4Boxes
{
    public class RangedPlayRequest : TcpTransport, IMetricSource
    {
        protected string ScaleText;
        protected readonly IRangeHeader RangeFormatter;

        /// <summary>
        /// Parsed with the invariant culture on each read, so "1.000" gives 1.0 regardless of
        /// locale.
        /// </summary>
        public double Ratio => double.Parse(ScaleText, CultureInfo.InvariantCulture);

        public RangedPlayRequest(RtspConnectionSettings connectionParameters, ArchiveReadContext.RtspTcpClientFactory transportOptions, DateTime startTime, DateTime stopTime, string scale = "1.000", string userAgent = null, IRangeHeader rangeHeader = null)
            : base(connectionParameters, transportOptions)
        {
            ScaleText = scale;
            if (rangeHeader == null)
                RangeFormatter = new ClockRangeHeader(startTime, stopTime);
            else
                RangeFormatter = rangeHeader;
            if (userAgent != null) CurrentSession.UserAgent = userAgent;
        }

        protected override string BuildPlayRequest()
        {
            var range = RangeFormatter.GetName();
            var request = "PLAY " + CurrentSession.RtspUrl + " RTSP/1.0" +
                          $"\r\nCSeq: {CurrentSession.RequestCseq++}" +
                          $"\r\nUser-Agent: {CurrentSession.UserAgent}" +
                          $"\r\nRange: {range}" +
                          $"\r\nSession: {CurrentSession.Session}" +
                          $"\r\nScale: {ScaleText}\r\n";
            if (AuthenticationMode != Basic.Protocols.RtspRtp.Rtsp.AuthenticationType.None)
            {
                var toAdd = BuildAuthorizationHeader("PLAY");
                request += toAdd;
            }
            // The empty line ends the header block.
            request += "\r\n";
            return request;
        }
    }
}
