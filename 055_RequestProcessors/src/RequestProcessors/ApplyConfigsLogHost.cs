/*
 * Holds the shared "ApplyConfigs" logger channel, which the static constructor creates once on
 * first use.
 */
using Logging;
using ServerCore;

namespace RequestProcessors
{
    static class ApplyConfigsLogHost
    {
        static public readonly Logger applyConfigsLog;
        static ApplyConfigsLogHost()
        {
            applyConfigsLog = LoggerFactory.CreateChannel("ApplyConfigs");
        }
    }
}
