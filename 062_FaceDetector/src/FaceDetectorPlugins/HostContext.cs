/*
 * Keeps the host services taken from the plugin context in one static field. Configure fills that
 * field, and GetHost returns null until Configure has run.
 */
using PluginFramework;
using IPluginContext = PluginContracts.IPluginRegistrar;
using IHostServices = PluginContracts.IPluginRegistrar;

namespace FaceDetectorPlugins
{
    public static class HostContext
    {
        private static IHostServices _host;

        public static IHostServices GetHost()
        {
            return _host;
        }

        private static void SetHost(IHostServices host)
        {
            _host = host;
        }

        public static void Configure(IPluginContext context)
        {
            // Calling Configure again replaces any earlier host.
            SetHost(context.GetHostServices());
        }
    }
}
