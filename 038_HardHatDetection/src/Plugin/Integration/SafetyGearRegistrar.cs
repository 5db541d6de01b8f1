/*
 * Static store for host services, filled by Register and read through three getters. Register
 * keeps the environment, its software path for "SafetyGear" and the localization service; each
 * getter returns null until Register has run, and a later call overwrites the values for every
 * caller.
 */
using Gardalor.RealTimeFrameProviding;
using PluginContracts;
using Localization;

namespace Plugin.Integration
{
    public static class SafetyGearRegistrar
    {
        private static PluginHostEnvironment _resourceProvider;
        private static string _softwarePaths;
        private static ILocalizationService _localizationManager;

        public static PluginHostEnvironment GetHost()
        {
            return _resourceProvider;
        }

        public static string GetSafetyGear()
        {
            return _softwarePaths;
        }

        public static ILocalizationService GetEvents()
        {
            return _localizationManager;
        }

        public static void Register(IPluginRegistrar application)
        {
            _resourceProvider = application.GetEnvironment();
            _softwarePaths = application.GetEnvironment().GetSoftwarePath("SafetyGear");
            _localizationManager = application.GetLocalizationService();
        }
    }
}
