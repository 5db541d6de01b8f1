using System;
using System.Collections.Concurrent;
using AccessRules;

namespace AppEnvironment
{
    /// <summary>
    /// The server's error log and its named logs. Each exception text is written once per
    /// LogToFileAndEventLogIfFirstOccurs message, so a repeating failure does not flood the log.
    /// </summary>
    public static class ErrorLog
    {
        private static readonly ConcurrentDictionary<string, Logger> Loggers = new ConcurrentDictionary<string, Logger>();
        private static readonly ConcurrentDictionary<string, bool> Reported = new ConcurrentDictionary<string, bool>();
        private static readonly Logger Main = GetLogger("Errors");

        public static Logger GetLogger(string name)
        {
            return Loggers.GetOrAdd(name, n => new Logger(n));
        }

        public static Logger GetByName(string name)
        {
            return GetLogger(name);
        }

        /// <summary>
        /// Creates the named log; the pattern is the host's, so only the name counts here.
        /// </summary>
        public static Logger CreateLogger(string name, string pattern)
        {
            return GetLogger(name);
        }

        public static Logger CreateNewLogMember(string name)
        {
            return GetLogger(name);
        }

        public static void Write(string message) { Main.Write(message); }
        public static void Warning(string message) { Main.Warning(message); }
        public static void Error(Exception exception, string message) { Main.Error(exception, message); }
        public static void LogException(Exception exception, string message) { Main.Error(exception, message); }
        public static void LogError(Exception exception, string message) { Main.Error(exception, message); }
        public static void WriteException(Exception exception, string message) { Main.Error(exception, message); }
        public static void AddException(Exception exception, string message) { Main.Error(exception, message); }
        public static void Handle(Exception exception, string message) { Main.Error(exception, message); }

        public static void LogToFileAndEventLogIfFirstOccurs(Exception exception, string message)
        {
            if (Reported.TryAdd(message + "|" + exception?.GetType().FullName + "|" + exception?.Message, true))
                Main.Error(exception, message);
        }
    }
}
