using System;

namespace SerializationMarkers
{
    /// <summary>
    /// The log the replication classes write to.
    /// </summary>
    public interface ILogger
    {
        void LogInfo(string message);
        void LogDebug(string message);
        void LogError(string message);
        void LogException(Exception exception, string message);
    }
}
