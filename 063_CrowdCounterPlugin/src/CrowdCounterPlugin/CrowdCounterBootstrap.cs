/*
 * Keeps the plugin host, its settings store and its log writer in static fields so any plugin code
 * can reach them. Configure fills all three from the registrar and opens the store under the name
 * CrowdCounter. Until Configure runs, each getter returns null, and because the setters are
 * private, Configure is the only writer.
 */
using PluginContracts;
using Gardalor.Common;

namespace CrowdCounterPlugin
{
    public static class CrowdCounterBootstrap 
    {
        public static IPluginHost GetHost()
        {
            return host;
        }

        private static void SetHost(IPluginHost value)
        {
            host = value;
        }

        private static IPluginHost host;

        public static ISettingsStore GetSettings()
        {
            return settings;
        }

        private static void SetSettings(ISettingsStore value)
        {
            settings = value;
        }

        private static ISettingsStore settings;

        public static ILogWriter GetLogger()
        {
            return logger;
        }

        private static void SetLogger(ILogWriter value)
        {
            logger = value;
        }

        private static ILogWriter logger;

        public static void Configure(IPluginRegistrar registrar)
        {
            SetHost(registrar.GetHost());
            SetSettings(registrar.GetSettingsProvider().GetStore("CrowdCounter"));
            SetLogger(registrar.GetLogWriter());
        }
    }
}
