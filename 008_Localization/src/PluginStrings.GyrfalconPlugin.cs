/*
 * Supplies three texts for the GyrfalconPlugin, each fetched by a key under
 * "Plugins.GyrfalconPlugin." from the localization store singleton on every read, with no caching.
 */
using System.Text;

namespace Localization
{
    public static partial class PluginStrings
    {
        public static partial class GyrfalconPlugin
        {
            public static string AutoPlate => LocalizationStore.GetInstance().GetString("Plugins.GyrfalconPlugin.AutoPlate");

            public static string ConnectionName => LocalizationStore.GetInstance().GetString("Plugins.GyrfalconPlugin.ConnectionName");

            public static string Port => LocalizationStore.GetInstance().GetString("Plugins.GyrfalconPlugin.Port");
        }
    }
}
