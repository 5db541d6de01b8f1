/*
 * Keeps the host services registered under "Tampering" in static state. GetHostServices returns
 * null until InitializeServices has run, and each later call replaces the stored value.
 */
using PluginContracts;

namespace TamperingPluginHost
{
    public static class TamperingServices
    {
        private static IHostServices _hostServices;

        public static IHostServices GetHostServices()
        {
            return _hostServices;
        }

        private static void SetHostServices(IHostServices value)
        {
            _hostServices = value;
        }

        public static void InitializeServices(IPluginRegistrar context)
        {
            SetHostServices(context.GetServiceRegistry().GetServices("Tampering"));
        }
    }
}
