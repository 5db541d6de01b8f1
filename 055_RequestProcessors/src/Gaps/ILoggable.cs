using Logging;

namespace ServerCore
{
    /// <summary>An object that logs through its own logger with its own line prefix.</summary>
    public interface ILoggable
    {
        Logger LoggerInstance { get; }

        string GetFormattedLogStr(string info);
    }
}
