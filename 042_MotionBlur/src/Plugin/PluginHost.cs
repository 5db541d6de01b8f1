/*
 * Holds one static localization context; call Register before GetContext, which returns null until
 * then, and each later Register replaces the context.
 */
using PluginContracts;
using Localization;

namespace MotionBlur.Plugin
{
    /// <summary>
    /// Генератор локализации.
    /// </summary>
    public static class PluginHost
    {
        private static ILocalizationContext _context;
        public static ILocalizationContext GetContext() { return _context; }
        public static void Register(IPluginRegistrar environment) { _context = environment.GetLocalizationService().CreateContext("MotionBlur"); }
    }
}
