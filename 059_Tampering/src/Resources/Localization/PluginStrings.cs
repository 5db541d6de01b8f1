using TamperingTexts = Localization.PluginStrings.TamperingStrings;

namespace Resources.Localization
{
    /// <summary>
    /// The tampering plug-in's texts, from 008's tampering keys.
    /// </summary>
    internal static class PluginStrings
    {
        public static string GetPluginName() => TamperingTexts.TamperingPluginName;

        public static string GetEventDescription() => TamperingTexts.TamperingDetectedMessage;
    }
}
