using Localization;

namespace MotionBlur.Common.Resources
{
    /// <summary>
    /// Texts of the motion-blur settings.
    /// </summary>
    public static class SettingsStrings
    {
        public static string ZoneName => LocalizationStore.GetInstance().GetString("Plugins.MotionBlur.ZoneName");
    }
}
