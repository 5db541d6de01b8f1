using PluginContracts;
using Localization;

namespace Plugins.Server.Common
{
    /// <summary>
    /// The host services every server plug-in's classes reach after the plug-in's Initialize.
    /// </summary>
    public static class GenericServiceRegistration
    {
        public static IPluginRegistrar Environment { get; private set; }

        public static ILocalizationService Localization { get; private set; }

        public static void RegisterGenericServices(IPluginRegistrar environment)
        {
            Environment = environment;
            Localization = environment.GetLocalizationService();
        }
    }
}
