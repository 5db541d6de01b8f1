using Localization;

namespace SdkResources
{
    /// <summary>
    /// The activity monitor's texts, from 008's keys.
    /// </summary>
    internal static class Texts
    {
        internal static class PluginTexts
        {
            public static string YlCvHzihHvj() => LocalizationStore.Instance().GetString("Plugins.ActivityMonitoring.PluginName");
            public static string EAKvHhoGutL() => LocalizationStore.Instance().GetString("Plugins.ActivityMonitoring.ActiveZoneName");
            public static string iykvHSU2OIX() => LocalizationStore.Instance().GetString("Plugins.ActivityMonitoring.InactiveZoneName");
        }

        internal static class ZoneNames
        {
            public static string DefaultZoneName() => LocalizationStore.Instance().GetString("MacroscopSDK.ZoneDefaultName");
        }
    }

    internal static class FallbackTexts
    {
        public static string TCfWqvhWD1F() => LocalizationStore.Instance().GetString("Plugins.ActivityMonitoring.UnknownZone");
    }
}
