using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using ServerCore;
namespace RequestProcessors
{
    /// <summary>
    /// One RTSP response: BuildResponse gives its full text (status line, CSeq, headers, blank line, body).
    /// </summary>
    internal abstract class ResponseBase
    {
        protected readonly int cSeq;

        protected ResponseBase(int cSeq)
        {
            this.cSeq = cSeq;
        }

        public int CSeq => cSeq;

        public abstract string BuildResponse();
    }
}
