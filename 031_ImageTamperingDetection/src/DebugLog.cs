using System;
using System.IO;

namespace ImageTampering.Detection
{
    /// <summary>
    /// Text log of the detectors' debug output: lines go to tampering.log in the folder named by
    /// the TDEBUG file; there is no instance without that file.
    /// </summary>
    internal class DebugLog
    {
        private static readonly object Sync = new object();
        private readonly string _path;

        private DebugLog(string path)
        {
            _path = path;
        }

        public static DebugLog GetInstance()
        {
            var debug = TamperingDebugOutput.LoadDebugOutput();
            return debug.Item1 && !string.IsNullOrEmpty(debug.Item2) ? new DebugLog(Path.Combine(debug.Item2, "tampering.log")) : null;
        }

        public void Write(string line)
        {
            lock (Sync)
                File.AppendAllText(_path, $"{DateTime.Now:HH:mm:ss.fff} {line}{Environment.NewLine}");
        }
    }
}
