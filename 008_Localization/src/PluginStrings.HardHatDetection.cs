/*
 * Supplies the HardHatDetection plugin's hint, title and option texts, each read from the
 * localization store singleton by a "Plugins.HardHatDetection." key equal to the property name;
 * every read repeats the lookup.
 */
using System.Text;

namespace Localization
{
    public static partial class PluginStrings
    {
        public static partial class HardHatDetection
        {
            /// <summary>
            /// Hints are returned as the raw stored string; this class formats nothing into them.
            /// </summary>
            public static string AlertsCountHint => LocalizationStore.GetInstance().GetString("Plugins.HardHatDetection.AlertsCountHint");

            public static string AlertType => LocalizationStore.GetInstance().GetString("Plugins.HardHatDetection.AlertType");

            public static string ColorsCountHint => LocalizationStore.GetInstance().GetString("Plugins.HardHatDetection.ColorsCountHint");

            public static string DetectorTitle => LocalizationStore.GetInstance().GetString("Plugins.HardHatDetection.DetectorTitle");

            public static string EnableCounterReset => LocalizationStore.GetInstance().GetString("Plugins.HardHatDetection.EnableCounterReset");

            public static string InvalidZoneBoundariesHint => LocalizationStore.GetInstance().GetString("Plugins.HardHatDetection.InvalidZoneBoundariesHint");
        }
    }
}
