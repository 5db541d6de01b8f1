/*
 * Holds plugin-wide host services in static properties that ApplyPluginContext fills from the
 * registrar. They stay null until MaskDetectionPlugin.Initialize makes that call, and a repeated
 * call overwrites them.
 */
using PluginContracts;

namespace MaskDetection.Plugin
{
    public static class MaskDetectionBootstrap
    {
        public static PluginHostEnvironment Host { get; private set; }
        public static PluginNamedLog EventTree { get; private set; }
        public static PluginSettingsStore Configuration { get; private set; }

        public static void ApplyPluginContext(IPluginRegistrar context)
        {
            Host = context.GetEnvironment();
            EventTree = context.GetLogFactory().GetLog("MaskDetection");
            Configuration = context.GetSettingsStore();
        }
    }
}
