using Serilog;

namespace AgentCore
{
    /// <summary>
    /// Serilog logger for the calling object's type, taken from the host's static logger.
    /// </summary>
    public static class LoggerExtensions
    {
        public static ILogger GetLogger(this object source)
        {
            return Log.ForContext(source.GetType());
        }
    }
}
