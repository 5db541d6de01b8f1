/*
 * Static holder for the plugin's general logger, its performance logger and the host's app info,
 * all filled from the plugin host by Initialize; each property stays null until Initialize has
 * run.
 */
using Gardalor;
using PluginContracts;

namespace DetectionTrackingBaseAnalyst
{
    static class DetectionTrackingBaseAnalystCommon
    {
        public static IMcLogger Logger { get; private set; }
        public static IMcLogger ProfileLogger { get; private set; }
        public static IPluginAppInfo AppInfo { get; private set; }

        public static readonly string Iv22 = "IV22_PLACEHOLDER";

        public static void Initialize(IPluginRegistrar pluginHost)
        {
            Logger = pluginHost.GetLogManager().GetLogger("DetectionTrackingBase");
            // Created before the fetch below, which looks it up by the same name.
            pluginHost.GetLogManager().CreateLogger("DetectionTrackingPerformance", "%m%n");
            ProfileLogger = pluginHost.GetLogManager().GetLogger("DetectionTrackingPerformance");
            AppInfo = pluginHost.GetAppInfo();
        }
    }
}
