/*
 * Static holder for the host settings. It returns null until BasicPlugin.Initialize calls
 * SetSettings.
 */
namespace Mp4Boxes
{
    public static class SettingsProvider
    {
        private static ArchiveReadContext.ISettings settings;

        public static ArchiveReadContext.ISettings GetSettings()
        {
            return SettingsProvider.settings;
        }

        public static void SetSettings(ArchiveReadContext.ISettings value)
        {
            SettingsProvider.settings = value;
        }
    }
}
