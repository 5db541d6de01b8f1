using Gardalor.RealTimeFrameProviding;
using Gardalor.RealTimeFrameProviding.LocalizationSupport;

namespace Plugin.Integration
{
    /// <summary>
    /// Static holders stay null until Register has run in ModulePlugin.Initialize.
    /// </summary>
    public static class SafetyGearRegistrar
    {
        private static IResourceProvider _resourceProvider;
        private static ISoftwarePaths _softwarePaths;
        private static LocalizationManager _localizationManager;

        public static IResourceProvider GetHost()
        {
            return _resourceProvider;
        }

        public static ISoftwarePaths GetSafetyGear()
        {
            return _softwarePaths;
        }

        public static LocalizationManager GetEvents()
        {
            return _localizationManager;
        }

        public static void Register(IApplication application)
        {
            _resourceProvider = application.ResourceProvider;
            // Paths are resolved from the software entry named "SafetyGear".
            _softwarePaths = application.SoftwarePaths.GetSoftwarePath("SafetyGear");
            _localizationManager = application.LocalizationManager;
        }
    }
}
