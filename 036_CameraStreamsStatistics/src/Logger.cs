using System;

namespace CameraStreamsStatistics
{
    /// <summary>The gateway's request log: a failure with the request it happened on.</summary>
    internal static class Logger
    {
        [ThreadStatic]
        private static string _locale;

        /// <summary>Names the kind of request the current thread serves; its request errors are logged under it.</summary>
        public static void Locale(string name) => _locale = name;

        public static void LogError(RequestHost host, Exception exception, string message)
        {
            var request = host?.GetRequest();
            if (_locale != null)
                message = _locale + ": " + message;
            Imaging.Log.Error(exception, request == null ? message : message + " (" + request.GetContextDescription() + ")");
        }

        public static void LogDebug(RequestHost host, string message) => Imaging.Log.Write(message);
    }
}
