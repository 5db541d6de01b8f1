using Localization;

namespace LocalizedTexts.Plugins
{
    /// <summary>
    /// The mask module's texts, from 008's keys the events name.
    /// </summary>
    internal static class LocalizationStrings
    {
        public static string ViolationTitle() => LocalizationStore.Instance().GetString("Plugins.MaskDetection.ViolationTitle");
    }
}
