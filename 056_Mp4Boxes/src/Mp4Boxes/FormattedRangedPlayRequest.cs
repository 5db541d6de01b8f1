/*
 * A ranged TCP PLAY request whose session format is always a new VideoCodecSelector, whatever
 * format is asked for.
 */
using System;

namespace Mp4Boxes
{
    public class FormattedRangedPlayRequest : RangedPlayRequest
    {
        public FormattedRangedPlayRequest(RtspConnectionSettings connectionParameters, ArchiveReadContext.RtspTcpClientFactory transportOptions, DateTime startTime, DateTime stopTime, string scale = "1.000", string userAgent = null, IRangeHeader rangeHeader = null)
            : base(connectionParameters, transportOptions, startTime, stopTime, scale, userAgent, rangeHeader)
        {
        }

        /// <summary>
        /// The format argument is ignored.
        /// </summary>
        protected override RtspSession CreateFormat(Gardalor.Config.VideoStreamFormats format) => new VideoCodecSelector();
    }
}
