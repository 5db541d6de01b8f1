using System;
using System.Collections.Concurrent;
using ArchiveKeys;

namespace ArchiveCommon
{
    /// <summary>
    /// The archive's logs by name, and the shared error log.
    /// </summary>
    public static class LogManager
    {
        private static readonly ConcurrentDictionary<string, ActivityLogger> loggers = new ConcurrentDictionary<string, ActivityLogger>(StringComparer.OrdinalIgnoreCase);

        private static readonly ActivityLogger errors = GetLogger("Archive");

        /// <summary>
        /// Each channel gets its own synchronisation log when set.
        /// </summary>
        public static bool MultiQueryMode { get; set; }

        /// <summary>
        /// Whether the archive writes its periodic statistics logs.
        /// </summary>
        public static bool StatisticsEnabled { get; set; }

        public static ActivityLogger GetLogger(string name) => loggers.GetOrAdd(name ?? string.Empty, n => new ActivityLogger(n));

        public static ActivityLogger Trace(string name) => GetLogger(name);

        public static ActivityLogger Logger(string name) => GetLogger(name);

        public static ActivityLogger GetCounter(string name) => GetLogger(name);

        public static bool IsMultiQueryMode() => MultiQueryMode;

        public static bool IsStatisticsEnabled() => StatisticsEnabled;

        public static void LogException(Exception exception, string message) => errors.LogException(exception, message);

        public static void LogError(Exception exception, string message) => errors.LogError(exception, message);

        public static void LogError(string message) => errors.LogError(message);

        public static void Error(Exception exception, string message) => errors.Error(exception, message);

        public static void TryToLog(Exception exception, string message) => errors.TryToLog(exception, message);

        public static void EventFileWriteAndRaise(Exception exception, string message) => errors.LogException(exception, message);

        public static void AddMessage(Exception exception, string message) => errors.LogException(exception, message);

        public static void LogErrorMessage(string message) => errors.LogErrorMessage(message);

        public static void DoSmartLog(string message) => errors.Debug(message);
    }

    public static class ExceptionLogExtensions
    {
        /// <summary>
        /// Writes an exception to the archive's error log.
        /// </summary>
        public static void LogError(this Exception exception, string message) => LogManager.LogError(exception, message);
    }
}
