/*
 * Keeps one static named log created by SetupLogging from the host's log factory; GetLogger
 * returns null until then, which is why callers use ?.
 */
using PluginContracts;

namespace PeopleCountingPlugin
{
    public static class PluginLogger
    {
        public static void SetupLogging(IPluginRegistrar context)
        {
            _logger = context.GetLogFactory().GetLog("PeopleCounting");
        }

        public static PluginNamedLog GetLogger()
        {
            return _logger;
        }

        private static PluginNamedLog _logger;
    }
}
