using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using Logging;

namespace ServerCore
{
    /// <summary>
    /// Gives the server's named loggers (one instance per name) and logs to the main log. The line
    /// pattern arguments of the log configuration calls are kept with the name; the host's log decides the format.
    /// </summary>
    public static class LoggerFactory
    {
        public const string MainLogName = "Server";

        private static readonly ConcurrentDictionary<string, Logger> loggers = new ConcurrentDictionary<string, Logger>();
        private static readonly ConcurrentDictionary<string, string> patterns = new ConcurrentDictionary<string, string>();

        public static Logger GetLogger(string name) => loggers.GetOrAdd(name, n => new Logger(n));
        public static Logger CreateLogger(string name) => GetLogger(name);
        public static Logger CreateChannel(string name) => GetLogger(name);
        public static Logger CreateAndRegisterInstance(string name) => GetLogger(name);
        public static Logger CreateLoggerForCurrentClass(string name) => GetLogger(name);
        public static Logger GetCurrentLogger(string name) => GetLogger(name);
        public static Logger GetMainLogger() => GetLogger(MainLogName);

        public static void RegisterLogger(string name, string pattern) { patterns[name] = pattern; GetLogger(name); }
        public static void ConfigureLog(string name, string pattern) => RegisterLogger(name, pattern);
        public static void ChangeLogger(string name, string pattern) => RegisterLogger(name, pattern);
        public static string GetPattern(string name) => patterns.TryGetValue(name, out var p) ? p : null;

        public static bool IsDebugTraceEnabled() => AppServices.Logger.IsDebugEnabled();

        public static void LogError(Exception exception) => GetLogger(MainLogName).Error(exception, exception?.Message);
        public static void LogError(Exception exception, string message) => GetLogger(MainLogName).Error(exception, message);
        public static void LogError(string message) => GetLogger(MainLogName).Error(message);
        public static void LogErr(string message) => LogError(message);
        public static void Error(string message) => LogError(message);

        /// <summary>Logs an error and never throws (for use in handlers of failures).</summary>
        public static void SafeLogError(string message)
        {
            try { LogError(message); }
            catch (Exception ex) { Trace.WriteLine(message + " / " + ex.Message); }
        }

        public static void LogMessage(string message) => GetLogger(MainLogName).Info(message);
    }
}
