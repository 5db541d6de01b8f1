using Localization;

namespace LocalizedTexts.Plugins
{
    /// <summary>
    /// The smoke and fire plug-in's texts, from 008's keys its events name.
    /// </summary>
    internal static class SmokeFireStrings
    {
        public static string SmokeEventName() => LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.SmokeEventName");

        public static string FireEventName() => LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.FireEventName");
    }
}
