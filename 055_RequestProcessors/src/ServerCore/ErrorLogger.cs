using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;

namespace ServerCore
{
    /// <summary>
    /// A named error log: the same message (with the same error text) is written at most once per interval (ms);
    /// with logStackTrace the error's stack goes with it (callers choose per entry as well).
    /// </summary>
    public class ErrorLogger
    {
        private readonly Logger logger;
        private readonly int repeatIntervalMs;
        private readonly bool logStackTrace;
        private readonly Dictionary<string, int> lastWritten = new Dictionary<string, int>();

        public ErrorLogger(string name, int repeatIntervalMs, bool logStackTrace)
        {
            logger = LoggerFactory.GetLogger(name);
            this.repeatIntervalMs = repeatIntervalMs;
            this.logStackTrace = logStackTrace;
        }

        public void LogError(string message, Exception exception, string details, bool withStackTrace)
        {
            var text = message + (exception == null ? "" : ": " + exception.Message) + (string.IsNullOrEmpty(details) ? "" : " (" + details + ")");
            lock (lastWritten)
            {
                if (lastWritten.TryGetValue(text, out var tick) && Environment.TickCount - tick < repeatIntervalMs)
                    return;
                lastWritten[text] = Environment.TickCount;
            }
            if (exception != null && (withStackTrace || logStackTrace))
                logger.Error(exception, text);
            else
                logger.Error(text);
        }
    }
}
