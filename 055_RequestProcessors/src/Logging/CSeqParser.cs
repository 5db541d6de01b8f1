using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using ServerCore;
using System;
using System.Text.RegularExpressions;

namespace Logging
{
    /// <summary>
    /// An RTSP message with its transaction number (CSeq); Parse reads the CSeq header of a request
    /// (-1 when there is none).
    /// </summary>
    public abstract class CSeqParser
    {
        protected CSeqParser(int transactionNumber)
        {
            TransactionNumber = transactionNumber;
        }

        public int TransactionNumber { get; }

        private static readonly Regex CSeq = new Regex(@"^CSeq\s*:\s*(\d+)\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);

        public static int Parse(string request)
        {
            var m = CSeq.Match(request ?? string.Empty);
            return m.Success && int.TryParse(m.Groups[1].Value, out var n) ? n : -1;
        }

        public static int GetTransactionNumber(string request) => Parse(request);
    }
}
