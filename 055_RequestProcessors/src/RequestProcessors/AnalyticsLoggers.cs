/*
 * Holds two shared static loggers, fetched once by name from the server logger factory.
 */
using Logging;

namespace RequestProcessors
{
    internal static class AnalyticsLoggers
    {
        public static readonly Logger analyticsServerLog = ServerCore.LoggerFactory.GetLogger("AnalyticsServer");
        public static readonly Logger archiveServerLog = ServerCore.LoggerFactory.GetLogger("ArchiveServer");
    }
}
