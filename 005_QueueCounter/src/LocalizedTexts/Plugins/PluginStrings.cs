using Localization;

namespace LocalizedTexts.Plugins
{
    /// <summary>
    /// The queue counter's texts, from 008.
    /// </summary>
    internal static class PluginStrings
    {
        public static string PluginName() => Localization.PluginStrings.QueueCounterKeys.QueueCounterPluginName();

        public static string QueueCountingZone() => LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.QueueCountingZone");
    }
}

namespace LocalizedTexts
{
    internal static class ZoneNameResources
    {
        public static string DefaultZoneName() => LocalizationStore.GetInstance().GetString("Plugins.QueueCounter.DefaultZoneName");
    }
}
