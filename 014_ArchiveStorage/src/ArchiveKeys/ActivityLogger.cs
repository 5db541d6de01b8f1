using System;
using System.Diagnostics;
using System.Globalization;

namespace ArchiveKeys
{
    /// <summary>
    /// A named log of the archive: each line goes to the trace listeners with the log's name and
    /// level. A counter log (GetCounter) also keeps the last value set.
    /// </summary>
    public class ActivityLogger
    {
        private readonly string name;

        public ActivityLogger(string name)
        {
            this.name = name ?? string.Empty;
        }

        public string Name => name;

        public string LastValue { get; private set; }

        private void Write(string level, string message, Exception exception = null)
        {
            string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}: {3}", DateTime.UtcNow, name, level, message);
            if (exception != null)
                line += Environment.NewLine + exception;
            if (level == "ERROR" || level == "CRITICAL")
                Trace.TraceError(line);
            else if (level == "WARN")
                Trace.TraceWarning(line);
            else
                Trace.WriteLine(line);
        }

        public void Debug(string message) => Write("DEBUG", message);

        public void Debug(Exception exception, string message) => Write("DEBUG", message, exception);

        public void Info(string message) => Write("INFO", message);

        public void Info(Exception exception, string message) => Write("INFO", message, exception);

        public void Warn(string message) => Write("WARN", message);

        public void Warn(Exception exception, string message) => Write("WARN", message, exception);

        public void Error(string message) => Write("ERROR", message);

        public void Error(Exception exception, string message) => Write("ERROR", message, exception);

        public void Log(string message) => Write("INFO", message);

        public void Write(string message) => Write("INFO", message);

        public void Write(Exception exception, string message) => Write("ERROR", message, exception);

        public void WriteLine(string message) => Write("INFO", message);

        public void WriteLog(string message) => Write("INFO", message);

        public void WriteSpecial(string message) => Write("INFO", message);

        public void AppendToLog(string message) => Write("INFO", message);

        public void LogInfo(string message) => Write("INFO", message);

        public void LogMessage(string message) => Write("INFO", message);

        public void LogTraceFormat(string message) => Write("TRACE", message);

        public void LogWarningFormatDefault(string message) => Write("WARN", message);

        public void LogWarning(Exception exception, string message) => Write("WARN", message, exception);

        public void LogWarning(string message) => Write("WARN", message);

        public void LogError(Exception exception, string message) => Write("ERROR", message, exception);

        public void LogError(string message) => Write("ERROR", message);

        public void LogErrorMessage(string message) => Write("ERROR", message);

        public void LogErrorFormat(Exception exception, string message) => Write("ERROR", message, exception);

        public void LogException(Exception exception, string message) => Write("ERROR", message, exception);

        public void HandleException(Exception exception, string message) => Write("ERROR", message, exception);

        public void TryToLog(Exception exception, string message) => Write("ERROR", message, exception);

        public void WriteError(Exception exception, string message) => Write("ERROR", message, exception);

        public void DoSmartLog(string message) => Write("DEBUG", message);

        public void LogCritical(Exception exception, string message) => Write("CRITICAL", message, exception);

        /// <summary>
        /// A counter log keeps its current value and writes it.
        /// </summary>
        public void SetValue(string value)
        {
            LastValue = value;
            Write("COUNTER", value);
        }
    }
}
