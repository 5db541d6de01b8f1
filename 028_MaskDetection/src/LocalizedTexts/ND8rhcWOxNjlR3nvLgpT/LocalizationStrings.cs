using Localization;

namespace LocalizedTexts.ND8rhcWOxNjlR3nvLgpT
{
    /// <summary>
    /// The mask module's texts, from 008's keys the events name.
    /// </summary>
    internal static class LocalizationStrings
    {
        public static string ViolationTitle() => LocalizationStore.Instance().GetString("Plugins.MaskDetection.ViolationTitle");
    }
}
