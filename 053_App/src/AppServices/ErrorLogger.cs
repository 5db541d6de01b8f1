using System;

namespace AppServices
{
    /// <summary>
    /// The client's error log: named logs and the default one ("Application"), errors, warnings
    /// and information written through the host's logs.
    /// </summary>
    public static class ErrorLogger
    {
        public static DeviceTypes.Logger GetLogger(string name) => new DeviceTypes.Logger(name);

        public static DeviceTypes.Logger GetDefaultLogger() => new DeviceTypes.Logger(Logger_MainName);

        private const string Logger_MainName = AppServices.Logger.MainLoggerName;

        public static void LogError(Exception exception, string message = null) => GetDefaultLogger().Error(exception, message);

        public static void ShowWarning(Exception exception, string message) => GetDefaultLogger().Warn(exception, message);

        public static void LogInformation(string message) => GetDefaultLogger().Info(message);

        public static void ErrorInOperation(Exception exception, string message) => GetDefaultLogger().Error(exception, message);

        public static void LogExc(Exception exception, string message) => GetDefaultLogger().Error(exception, message);

        public static void LogWarning(string message) => GetDefaultLogger().Warn(message);

        public static void LogError(string message) => GetDefaultLogger().Error(message);

        /// <summary>Details of the client's work (the host's logs have no lower level than information).</summary>
        public static void Debug(string message) => GetDefaultLogger().Info(message);

        public static void Debug(Exception exception, string message) => GetDefaultLogger().Info(message + ": " + exception.Message);
    }
}
