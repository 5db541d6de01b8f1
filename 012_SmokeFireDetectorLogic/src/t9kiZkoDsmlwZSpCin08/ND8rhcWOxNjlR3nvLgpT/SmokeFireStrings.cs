using Localization;

namespace t9kiZkoDsmlwZSpCin08.ND8rhcWOxNjlR3nvLgpT
{
    /// <summary>
    /// The smoke and fire plug-in's texts, from 008's keys its events name.
    /// </summary>
    internal static class KxnYu7vtYB89veZInQAF
    {
        public static string RDuvtRg1RsT() => LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.SmokeEventName");

        public static string QqGvtlRdsga() => LocalizationStore.Instance().GetString("Plugins.SmokeFireDetector.FireEventName");
    }
}
