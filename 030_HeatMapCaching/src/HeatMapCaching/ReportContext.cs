/*
 * Holds the plugin-wide host registrar, data-path environment and logger in static fields.
 * Initialize fills all three from the registrar and must run before DataPaths is read, as the
 * default HeatMapGeneralSettings constructor does; until then GetLogger returns null, which
 * callers guard with a null-conditional call.
 */
using CommonTools;
using PluginContracts;

namespace HeatMapCaching
{
    public static class ReportContext
    {
        private static PluginNamedLog logger;

        public static PluginHostEnvironment DataPaths;

        private static IPluginRegistrar hostContext;

        public static PluginNamedLog GetLogger()
        {
            return logger;
        }

        public static void SetLogger(PluginNamedLog value)
        {
            logger = value;
        }

        public static IPluginRegistrar GetHostContext()
        {
            return hostContext;
        }

        public static void SetHostContext(IPluginRegistrar value)
        {
            hostContext = value;
        }

        public static void Initialize(IPluginRegistrar context)
        {
            SetHostContext(context);
            DataPaths = context.GetEnvironment();
            SetLogger(context.GetLogFactory().GetLog("HeatMap"));
        }
    }
}
