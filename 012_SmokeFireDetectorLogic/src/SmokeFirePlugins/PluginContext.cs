/*
 * Static holder for host services. InitializeContext must run first, filling in the environment, a
 * log named SmokeFireDetector and the settings store; until then HostEnvironment and both getters
 * return null. A second call replaces all three.
 */
using PluginContracts;

namespace SmokeFirePlugins
{
    public static class PluginContext
    {
        public static PluginHostEnvironment HostEnvironment;

        private static PluginNamedLog _pluginStorage;

        private static PluginSettingsStore _pluginSettings;

        public static PluginNamedLog GetPluginStorage()
        {
            return _pluginStorage;
        }

        public static PluginSettingsStore GetPluginSettings()
        {
            return _pluginSettings;
        }

        public static void InitializeContext(IPluginRegistrar context)
        {
            HostEnvironment = context.GetEnvironment();
            _pluginStorage = context.GetLogFactory().GetLog("SmokeFireDetector");
            _pluginSettings = context.GetSettingsStore();
        }
    }
}
