using System;

namespace CameraStreamsStatistics
{
    /// <summary>The gateway's request log: a failure with the request it happened on.</summary>
    internal static class Logger
    {
        public static void LogError(RequestHost host, Exception exception, string message)
        {
            var request = host?.GetRequest();
            Imaging.Log.Error(exception, request == null ? message : message + " (" + request.GetContextDescription() + ")");
        }

        public static void LogDebug(RequestHost host, string message) => Imaging.Log.Write(message);
    }
}
