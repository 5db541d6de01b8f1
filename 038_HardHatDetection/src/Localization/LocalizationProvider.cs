namespace Localization
{
    /// <summary>
    /// The safety-gear texts, from 008's keys.
    /// </summary>
    internal sealed class LocalizationProvider
    {
        public static readonly LocalizationProvider Instance = new LocalizationProvider();

        public string GetLocalizedString(string key) => LocalizationStore.Instance().GetString(key);
    }

    internal static class PluginLocalization
    {
        public static string UnknownZoneName() => LocalizationStore.Instance().GetString("Plugins.HardHatDetection.UnknownZoneName");
    }
}
